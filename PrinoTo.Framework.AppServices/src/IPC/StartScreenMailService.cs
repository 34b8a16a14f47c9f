/*
 * Offers a singleton for sending StartupScreenIPCMessage objects to the startup screen.
 * SendMessage rejects, with ArgumentException, any message whose runtime type lacks
 * SerializableAttribute. SendMessageAndWaitResponse runs the same path, so it throws in the same
 * cases.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;
using PrinoTo.Framework.IPCMessages;
using System.Runtime.Serialization.Formatters.Binary;
using PrinoTo.Framework.AppServices.Helper;

namespace PrinoTo.Framework.AppServices.IPC
{
    /// <summary>
    /// 启动页邮箱
    /// </summary>
    public class StartScreenMailService : IDisposable
    {
        private static StartScreenMailService _Instance;
        public static StartScreenMailService Instance
        {
            get
            {
                return _Instance;
            }
        }

        static StartScreenMailService()
        {
            // The static constructor creates the instance on first use of the type, and Instance
            // always returns that same object.
            _Instance = new StartScreenMailService();
        }

        public void SendMessage(StartupScreenIPCMessage msg)
        {
            Type messageType = msg.GetType();
            object[] attributes = messageType.GetCustomAttributes(typeof(SerializableAttribute), true);
            if (attributes.Length == 0)
            {
                throw new ArgumentException("The message doesn't support binary serializition.");
            }
        }

        public void SendMessageAndWaitResponse(StartupScreenIPCMessage msg, TimeSpan timeout)
        {
            // Delegates directly to SendMessage, so an unserializable message throws before any
            // waiting would start.
            SendMessage(msg);
        }

        public void Dispose()
        {
            try
            {

            }
            catch
            {
                //ignore
            }
        }
    }
}
