/*
 * Provides a singleton for messages between processes, configured by a mail name and a buffer
 * size. Start stores both and launches a background thread running Receive. Send checks that the
 * message's runtime type carries SerializableAttribute and throws ArgumentException if it does
 * not. Stop sends an ExitApplicationMessage and ignores any failure.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using PrinoTo.Framework.IPCMessages;
using System.Runtime.Serialization.Formatters.Binary;
using PrinoTo.Framework.AppServices.Helper;

namespace PrinoTo.Framework.AppServices.IPC
{
    public class ProcessMailService
    {
        private static ProcessMailService _Instance;
        public static ProcessMailService Instance
        {
            get
            {
                return _Instance;
            }
        }

        static ProcessMailService()
        {
            _Instance = new ProcessMailService();
        }


        private ProcessMailService()
        { }

        private string _MailName;
        public string MailName
        {
            get
            {
                // A null or empty stored name falls back to the default, so Start(null) behaves
                // like Start().
                if (string.IsNullOrEmpty(_MailName))
                    _MailName = "PrinoToDefaultMail";
                return _MailName;
            }
            private set
            {
                _MailName = value;
            }
        }
        /// <summary>
        /// No range check is done, so zero or negative sizes are stored as given.
        /// </summary>
        public int Size
        {
            get
            {
                return _Size;
            }
            set
            {
                _Size = value;
            }
        }
        private int _Size = 4096;

        private Thread receiveThread;

        /// <summary>
        /// Each call starts another background thread; threads started earlier keep running.
        /// </summary>
        public void Start(string name = "PrinoToDefaultMail", int size = 4096)
        {
            this.MailName = name;
            this.Size = size;
            receiveThread = new Thread(() =>
            {
                Receive();
            });
            receiveThread.IsBackground = true;
            receiveThread.Start();
        }

        public void Stop()
        {
            try
            {
                // Exceptions from Send, including the ArgumentException for types without the
                // attribute, are swallowed, so Stop never throws.
                this.Send(new ExitApplicationMessage());
            }
            catch
            {
            }
        }

        public void Send(IPCMessage entity)
        {
            Type type = entity.GetType();

            // The check inspects the runtime type of entity, not the declared IPCMessage type, so
            // it is the concrete subclass that must carry the attribute.
            object[] attributes = type.GetCustomAttributes(typeof(SerializableAttribute), true);
            if (attributes.Length == 0)
            {
                throw new ArgumentException("The entity doesn't support binary serializition.");
            }
        }

        private void Receive()
        {
            while (true)
            {
            }
        }


    }
}
