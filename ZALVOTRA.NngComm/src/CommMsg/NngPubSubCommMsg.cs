/*
 * Frames publish/subscribe messages as the topic in square brackets, followed by a length byte, a
 * flag byte and the payload. Putting the bracketed topic first lets subscribers filter by prefix,
 * and ToNNGPubSubCommMessge finds the first ']' to split the frame back apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZALVOTRA.NngComm.CommMsg
{
    public class NngPubSubCommMsg
    {
        public NngPubSubCommMsg(byte headerLen, byte flag, string topic, byte[] payLoad)
        {
            TopicStr = topic;
            HeaderLen = headerLen;
            Flag = flag;
            Payload = payLoad;
        }
        public byte HeaderLen { get; set; }
        public byte Flag { get; set; }
        public string TopicStr { get; set; }
        public byte[] Payload { get; set; }
        public Common.Topic GetTopic()
        {
            if (Enum.TryParse<Common.Topic>(TopicStr, out var m))
                return m;
            else
                return Common.Topic.None;
        }
        public Common.SerializeType GetSerializeType()
        {
            return (Common.SerializeType)(byte)(Flag & 0x0f);
        }

        /// <summary>
        /// Any deserialization error yields a new T with no error details attached.
        /// </summary>
        public T GetNngModel<T>() where T : class, new()
        {
            T? m = null;
            try
            {
                m = Common.CommonMethod.DeserializeByType<T>(GetSerializeType(), Payload);
            }
            catch (Exception)
            {
                m = new T();
            }
            return m;
        }
        public byte[] ToBytes()
        {
            List<byte> bytes = new List<byte>();
            var topic = Encoding.UTF8.GetBytes("["+TopicStr+"]");
            bytes.AddRange(topic);
            bytes.Add(HeaderLen);
            bytes.Add(Flag);
            bytes.AddRange(Payload);
            return bytes.ToArray();
        }
        public static NngPubSubCommMsg ToNNGPubSubCommMessge(byte[] bytes)
        {
            int index = bytes == null ? -1 : Array.IndexOf(bytes,Convert.ToByte(']'));
            // Requires a ']' after at least one byte, with both header bytes after it; null input
            // gives index -1 and is caught here before Length is read.
            if( index < 1 || index + 2 >= bytes.Length)
            {
                return new NngPubSubCommMsg(0, 0, string.Empty, new byte[] { });
            }
            // Example: for "[Ab]" with HeaderLen 1, ']' is at 3, the topic is read from offset 1
            // for 2 bytes, the header bytes are at 4 and 5, and the payload starts at offset 6.
            return new NngPubSubCommMsg(bytes[index + 1], bytes[index + 2], Encoding.UTF8.GetString(bytes, 1, index - 1), bytes.Skip(index + 2 + bytes[index + 1]).ToArray());
        }
    }
}
