/*
 * Base reply status: an OK flag, true by default, and a message string.
 */
using ProtoBuf;

namespace ZALVOTRA.NngComm.CommMsg
{
    [ProtoContract]
    public class NngReplyMsg
    {
        /// <summary>
        /// IsRequired makes protobuf-net always write this field, so a false value survives the
        /// round trip even though the initializer sets true.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public bool IsOK = true;
        [ProtoMember(2)]
        public string Msg { get; set; } = string.Empty;
    }
}
