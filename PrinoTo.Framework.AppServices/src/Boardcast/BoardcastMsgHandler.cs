/*
 * Answers text commands that arrive as raw bytes by decoding them as UTF-8 and taking the first
 * space-separated word as the command. The static constructor fills msgHandlers with two builders,
 * and GetReply looks the command up there. An unknown command yields an empty string; a known one
 * yields that builder's JSON-serialized ReplyDataInfo, which always carries Code 101 and the
 * device name and echoes the command back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using System.IO;

namespace PrinoTo.Framework.AppServices.Boardcast
{
    public class BoardcastMsgHandler
    {
        private static string _iconName = @"Image\DeviceIcon.jpg";

        /// <summary>
        /// Lookup uses the default ordinal, case-sensitive string comparer, so "const:DeviceInfo"
        /// finds nothing; adding a key that already exists throws.
        /// </summary>
        public static Dictionary<string, Func<string, string>> msgHandlers;

        static BoardcastMsgHandler()
        {
            msgHandlers = new Dictionary<string, Func<string, string>>();
            msgHandlers.Add("CONST:DeviceInfo", GetDeviceInfo);
            msgHandlers.Add("CONST:RemoteInfo", GetRemoteInfo);
        }

        public static string GetReply(byte[] data)
        {
            string str = System.Text.Encoding.UTF8.GetString(data);
            // Split always returns at least one element, so index 0 is safe even for empty data; a
            // leading space makes the command "" and the reply empty.
            string[] parameterParams = str.Split(' ');
            string command = parameterParams[0];
            if (!msgHandlers.ContainsKey(command))
                return string.Empty;

            Func<string, string> handler = msgHandlers[command];
            // The builder receives the command word itself, not the remaining words, so each
            // reply's Command field is just the key that matched.
            return handler.Invoke(command);
        }

        private static string GetDeviceInfo(string parameter)
        {
            string iconFilePath = Path.Combine(Environment.CurrentDirectory, _iconName);
            // The icon path is relative to the process working directory; if the file is missing
            // the exception leaves GetReply uncaught, and BoardcastReceiver's loop logs it.
            FileStream fs = new FileStream(iconFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] bytes = new byte[fs.Length];
            fs.Read(bytes, 0, bytes.Length);
            fs.Close();
            var base64ImageString = System.Convert.ToBase64String(bytes);
            ReplyDataInfo rdata = new ReplyDataInfo()
            {
                DeviceInfo = new DeviceInfo()
                {
                    Name = "T04",
                    Icon = base64ImageString
                },
                Code = 101,
                Command = parameter
            };
            return JsonConvert.SerializeObject(rdata);
        }

        private static string GetRemoteInfo(string parameter)
        {
            // RemoteInfo is sent with default values (false, null, false), and DeviceInfo.Icon
            // stays null, which the default Newtonsoft settings write out as JSON null.
            ReplyDataInfo rdata = new ReplyDataInfo()
            {
                RemoteInfo = new RemoteInfo
                {
                },
                DeviceInfo = new DeviceInfo()
                {
                    Name = "T04",
                    
                },
                Code = 101,
                Command = parameter
            };
            return JsonConvert.SerializeObject(rdata);
        }


        /// <summary>
        /// Property names become the JSON keys of every reply, so renaming one changes the wire
        /// format.
        /// </summary>
        public class ReplyDataInfo
        {
            public DeviceInfo DeviceInfo { get; set; }

            public RemoteInfo RemoteInfo { get; set; }

            public int Code { get; set; }

            public string Command { get; set; }
        }

        public class DeviceInfo
        {
            public string Name { get; set; }

            public string Icon { get; set; }
        }

        public class RemoteInfo
        {
            public bool IsOpen { get; set; }
            public string ConnectString { get; set; }
            public bool IsEncrypt { get; set; }
        }
    }
}
