/*
 * Frames request/reply messages as a length byte, a flag byte, the UTF-8 method name and the
 * serialized payload; ToBytes writes that layout and ToNngCommMessage splits it back using the
 * length byte. Only the low four bits of the flag are read, as the serialize type GetNngModel
 * hands to the deserializer, and the name is parsed into MethodName, with None for text that does
 * not match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZALVOTRA.NngComm.CommMsg
{
    public class NngCommMsg
    {
        public NngCommMsg(byte headerLen, byte flag, string methodName, byte[] payLoad)
        {
            MethodNameStr = methodName;
            HeaderLen = headerLen;
            Flag = flag;
            Payload = payLoad;
        }
        public byte HeaderLen { get; set; }
        public byte Flag { get; set; }
        public string MethodNameStr { get; set; }
        public byte[] Payload { get; set; }
        public Common.MethodName GetMethodName()
        {
            if (Enum.TryParse<Common.MethodName>(MethodNameStr, out var m))
                return m;
            else
                return Common.MethodName.None;
        }
        public Common.SerializeType GetSerializeType()
        {
            return (Common.SerializeType)(byte)(Flag & 0x0f);
        }

        /// <summary>
        /// Never throws. When IsOK is false or deserialization fails, it returns a new T, and if T
        /// derives from NngReplyMsg its IsOK is set to false and Msg carries the reason.
        /// </summary>
        public T? GetNngModel<T>() where T : class, new()
        {
            T? m = null;
            try
            {
                // IsOK and Msg are not part of the wire bytes, so a parsed message keeps IsOK true
                // and takes this branch only if a caller has cleared it.
                if (!IsOK)
                {
                    m = new T();
                    if (m is NngReplyMsg nng)
                    {
                        nng.IsOK = IsOK;
                        nng.Msg = Msg;
                    }
                }
                else
                    m = Common.CommonMethod.DeserializeByType<T>(GetSerializeType(), Payload);
            }
            catch (Exception e)
            {
                m = new T();
                if (m is NngReplyMsg nng)
                {
                    nng.IsOK = false;
                    nng.Msg = e.Message;
                }
            }
            return m;
        }
        public byte[] ToBytes()
        {
            List<byte> bytes = new List<byte>();
            // HeaderLen is written as given, not computed; it must equal the name's UTF-8 length
            // plus one, or the receiver will split name and payload in the wrong place.
            var methodName = Encoding.UTF8.GetBytes(MethodNameStr);
            bytes.Add(HeaderLen);
            bytes.Add(Flag);
            bytes.AddRange(methodName);
            bytes.AddRange(Payload);
            return bytes.ToArray();
        }
        public static NngCommMsg ToNngCommMessage(byte[] bytes)
        {
            // Rejects input too short for both header bytes, a zero length byte, or a length byte
            // that runs past the end, and returns an empty message whose method resolves to None.
            if (bytes == null || bytes.Length < 2 || bytes[0] < 1 || bytes[0] + 1 > bytes.Length)
            {
                return new NngCommMsg(0, 0, string.Empty, new byte[] { });
            }
            // Example: the name "Ping" gives HeaderLen 5, so the name is read from offset 2 for 4
            // bytes and the payload starts at offset 6.
            return new NngCommMsg(bytes[0], bytes[1], Encoding.UTF8.GetString(bytes, 2, bytes[0] - 1), bytes.Skip(bytes[0] + 1).ToArray());
        }

        public bool IsOK { get; set; } = true;
        public string Msg { get; set; } = string.Empty;
    }
}
