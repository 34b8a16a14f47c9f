/*
 * Shared static helpers for JSON config files, text files, recursive folder copies, byte
 * serialization in three formats, serial-port discovery and number formatting. ReadConfigModel and
 * WirteConfigModel are built on ReadFile and WriteFile, and both of those create a missing parent
 * directory first, so the first read of a missing config writes out a default instance.
 * DirecotryCopy relies on FileCopy and turns its false result into an exception. SerializeByType
 * and DeserializeByType pick an encoder from a SerializeType value, and their Protobuf branches go
 * through ProtobufSerialize and ProtobufDeserialize. None of the methods keep state between calls.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using ZALVOTRA.Common;
using ProtoBuf;

namespace ZALVOTRA.Common
{
    /// <summary>
    /// 公用方法模块。
    /// </summary>
    public class CommonMethod
    {
        /// <summary>
        /// 统一读取配置文件规范 Json格式。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <returns></returns>
        public static T ReadConfigModel<T>(string path)
            where T : class, new()
        {
            // An empty string comes back both for an empty file and when the parent directory had
            // to be created, so either case is treated as a first run.
            string str = ReadFile(path);

            if (string.IsNullOrEmpty(str))
            {
                // The new() constraint allows a default object to be built here, and writing it
                // back means the file exists with every property at its default for the next read
                // or a manual edit.
                T model = new T();
                str = JsonConvert.SerializeObject(model);
                WriteFile(path, str);
                return model;
            }
            else
            {
                // Properties missing from the JSON keep the values that T's constructor set.
                T model = JsonConvert.DeserializeObject<T>(str);
                return model;
            }
        }


        /// <summary>
        /// 统一写配置文件规范 Json格式。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <param name="model"></param>
        public static void WirteConfigModel<T>(string path, T model)
        {
            // The whole file is replaced with the new JSON, and nothing is merged with its earlier
            // content.
            string str = JsonConvert.SerializeObject(model);
            WriteFile(path, str);
        }

        /// <summary>
        /// 统一读文件规范。
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string ReadFile(string path)
        {
            string dir = Path.GetDirectoryName(path);
            // A path with no directory part gives an empty dir, which skips creation. A newly
            // created directory cannot hold the file yet, so the method returns empty without
            // opening anything.
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
                return string.Empty;
            }
            else
            {
                using (var fs = File.Open(path, FileMode.OpenOrCreate, FileAccess.Read))
                {
                    using (var sr = new StreamReader(fs))
                    {
                        // Reads everything as text with StreamReader's default UTF-8 decoding,
                        // which also detects a byte order mark.
                        return sr.ReadToEnd();
                    }
                }
            }
        }

        /// <summary>
        /// 统一写文件规范。
        /// </summary>
        /// <param name="path"></param>
        /// <param name="msg"></param>
        public static void WriteFile(string path, string msg)
        {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // FileMode.Create replaces any existing content instead of appending to it, and
            // WriteThrough asks the OS to push writes straight to disk.
            using (var fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite, 4096, FileOptions.WriteThrough))
            {
                using (var sw = new StreamWriter(fs))
                {
                    sw.Write(msg);
                    sw.Flush();
                }
            }
        }

        /// <summary>
        /// 文件夹复制。
        /// </summary>
        /// <param name="sourceDirName"></param>
        /// <param name="destDirName"></param>
        public static void DirecotryCopy(string sourceDirName, string destDirName)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }
            DirectoryInfo[] dirs = dir.GetDirectories();

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }
            string[] files = Directory.GetFiles(sourceDirName);
            // Only top-level files are copied here, and nested files are handled by the recursive
            // call for each subdirectory. Existing destination files are overwritten because
            // FileCopy opens them with FileMode.Create.
            foreach (string file in files)
            {
                string tempPath = Path.GetFileName(file);
                string path = Path.Combine(destDirName, tempPath);
                // The first file that fails stops the whole copy, and files already copied stay in
                // place.
                if (!FileCopy(file, path))
                    throw new Exception("File copy failed: " + file);
            }


            // Copy the subdirectories and their contents to the new location.

            foreach (DirectoryInfo subdir in dirs)
            {
                string temppath = Path.Combine(destDirName, subdir.Name);
                // Recursion depth equals the folder nesting depth, and each level creates its own
                // destination folder on entry.
                DirecotryCopy(subdir.FullName, temppath);
            }
        }

        /// <summary>
        /// 文件复制。
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="desPath"></param>
        /// <returns></returns>
        public static bool FileCopy(string sourcePath, string desPath)
        {
            try
            {
                // The source is opened with read and write sharing, so a file still open elsewhere
                // can be copied.
                using (FileStream sourceFs = new FileStream(sourcePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 4096, FileOptions.WriteThrough))
                {
                    using (FileStream desFs = new FileStream(desPath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite, 4096, FileOptions.WriteThrough))
                    {
                        sourceFs.CopyTo(desFs);
                    }
                }

                return true;
            }
            catch
            {
                // Any error, such as a missing source or a locked destination, is reported only as
                // false, and its cause is discarded.
                return false;
            }
        }

        /// <summary>
        /// 使用 Protobuf 序列化对象。 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static byte[] ProtobufSerialize<T>(T arg)
        {
            using (var ms = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(ms, arg);
                // The buffer is sized to the stream length and filled after rewinding, so it holds
                // exactly the bytes the serializer wrote.
                byte[] buff = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(buff, 0, buff.Length);

                return buff;
            }
        }

        /// <summary>
        /// 使用 Protobuf 反序列化对象。 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static T ProtobufDeserialize<T>(byte[] bytes)
        {
            using (var ms = new MemoryStream())
            {
                // The bytes are copied into the stream, which is then rewound because the
                // deserializer reads from the current position. A null array throws
                // ArgumentNullException here.
                ms.Write(bytes, 0, bytes.Length);
                ms.Position = 0;
                return ProtoBuf.Serializer.Deserialize<T>(ms);
            }
        }

        /// <summary>
        /// 指定方式序列化对象。 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public static byte[] SerializeByType<T>(SerializeType type, T model)
        {
            switch (type)
            {
                case SerializeType.Json:
                    // JSON travels as UTF-8 bytes, which matches the decoding in
                    // DeserializeByType.
                    return System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(model));

                case SerializeType.Protobuf:
                    return ProtobufSerialize<T>(model);

                case SerializeType.MessagePack:
                    // The contractless resolver serializes public members without needing
                    // MessagePack attributes on the type.
                    return MessagePack.MessagePackSerializer.Serialize(model, MessagePack.Resolvers.ContractlessStandardResolver.Options);
            }
            // A SerializeType value other than Json, Protobuf or MessagePack, such as one cast from
            // a byte, yields null.
            return null;
        }

        /// <summary>
        ///指定方式反序列化对象。 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static T DeserializeByType<T>(SerializeType type, byte[] bytes) where T : class
        {
            switch (type)
            {
                case SerializeType.Json:
                    return JsonConvert.DeserializeObject<T>(System.Text.Encoding.UTF8.GetString(bytes));

                case SerializeType.Protobuf:
                    return ProtobufDeserialize<T>(bytes);

                case SerializeType.MessagePack:
                    return MessagePack.MessagePackSerializer.Deserialize<T>(bytes, MessagePack.Resolvers.ContractlessStandardResolver.Options);
            }
            // Because of the class constraint, default(T) is null, mirroring SerializeByType's
            // null for an unlisted type.
            return default(T);
        }


        #region COM口枚举。

        /// <summary>
        /// 获取端口列表。
        /// </summary>
        /// <returns></returns>
        public static List<COMInfo> GetCOMs()
        {
            List<COMInfo> comInfoList = new List<COMInfo>();
            try
            {
                List<COMInfo> USBComInfos = new List<COMInfo>();
                List<COMInfo> COMComInfos = new List<COMInfo>();
                // Queries WMI for every Plug and Play device. System.Management makes this work
                // only on Windows.
                using (var search = new ManagementObjectSearcher("select * from Win32_PnPEntity"))
                {
                    var hardInfos = search.Get();
                    foreach (var hardInfo in hardInfos)
                    {
                        if (hardInfo == null) continue;
                        if (hardInfo.Properties["Name"].Value == null) continue;
                        // Keeps only devices whose display name contains one of three fixed
                        // substrings and skips all others.
                        if (!hardInfo.Properties["Name"].Value.ToString().Contains("WCH USB-SERIAL") && !hardInfo.Properties["Name"].Value.ToString().Contains("USB-SERIAL CH340") && !hardInfo.Properties["Name"].Value.ToString().Contains("Comm Port")) continue;

                        string name = hardInfo.Properties["Name"].Value.ToString();
                        if (name.LastIndexOf('(') < 0) continue;

                        if (name.Contains("WCH USB-SERIAL"))
                        {
                            // The name must end in "(port)". Text before the last '(' becomes
                            // Name, keeping its trailing space, and the bracket content becomes
                            // PortName, e.g. "X (COM3)" gives Name "X " and PortName "COM3". A
                            // name without '(' is skipped above.
                            USBComInfos.Add(new COMInfo() { Name = name.Remove(name.LastIndexOf('(')), PortName = name.Substring(name.LastIndexOf('(')).Replace("(", "").Replace(")", "") });
                        }
                        else
                        {
                            // Devices matched by the other two substrings are parsed the same way
                            // but go to the second list.
                            COMComInfos.Add(new COMInfo() { Name = name.Remove(name.LastIndexOf('(')), PortName = name.Substring(name.LastIndexOf('(')).Replace("(", "").Replace(")", "") });
                        }

                        //按名称排序
                        USBComInfos.Sort((x, y) =>
                        {
                            return string.Compare(x.Name, y.Name);
                        });

                        //按端口排序
                        COMComInfos.Sort((x, y) => string.Compare(x.PortName, y.PortName));
                    }
                }
                // USB-serial entries always come first and the rest follow, so the channel numbers
                // below depend on this order.
                comInfoList.AddRange(USBComInfos);
                comInfoList.AddRange(COMComInfos);

                //赋值通道
                for (int i = 0; i < comInfoList.Count; i++)
                {
                    // Channel indexes start at 1 and follow list position, so two USB ports and
                    // one other port get 1, 2 and 3.
                    comInfoList[i].ChannelIndex = i + 1;
                }

                return comInfoList;
            }
            catch (Exception ex)
            {
                // Every failure, including WMI errors, surfaces as this one
                // exception, with the cause in InnerException.
                throw new Exception("内部错误", ex);
            }
        }

        #endregion

        /// <summary>
        /// 将数字转为字符串。
        /// </summary>
        /// <param name="input"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static string ConvertToString(double input, int decimals)
        {
            // NaN and both infinities are shown as four dashes instead of a number.
            if (double.IsNaN(input) || double.IsNegativeInfinity(input) || double.IsPositiveInfinity(input))
            {
                return "----";
            }

            // Math.Round accepts decimals only from 0 to 15 and throws ArgumentOutOfRangeException
            // otherwise. The F{decimals} format then fixes the digit count, so 1.5 with decimals 3
            // becomes 1.500.
            string text = Math.Round(input, decimals).ToString(string.Format("F{0}", decimals));
            // Trailing zeros and then a bare point are trimmed, so 1.500 becomes 1.5 and 2.00
            // becomes 2. With decimals 0 the text is returned untouched, which keeps zeros such as
            // 100.
            return decimals > 0 ? text.TrimEnd(new char[] { '0' }).TrimEnd(new char[] { '.' }) : text;
        }
    }
}
