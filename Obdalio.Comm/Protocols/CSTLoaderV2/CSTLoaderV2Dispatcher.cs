using Obdalio.Comm.Client;
using Obdalio.Comm.Dispatcher;

namespace Obdalio.Protocols.CSTLoaderV2
{
    public class CSTLoaderV2Dispatcher : Obdalio.Comm.Dispatcher.Dispatcher
    {
        public CSTLoaderV2Dispatcher(ICommClient client)
            : base(client)
        {
        }

        /// <summary>
        /// Never null: no reply gives an invalid response, so IsOK() is false.
        /// </summary>
        public override IResponse Execute(ICommand command, IPolicy policy)
        {
            return base.Execute(command, policy) ?? new CSTLoaderV2Response(null);
        }

        /// <summary>
        /// Advances the parse of the bytes gathered so far, which may be fed one at a time. index is
        /// the next byte to look at, headLength the payload length read from the frame. Bytes before
        /// a Head are dropped; a whole frame with a bad check drops its Head and the search goes
        /// on. A good frame is removed from the buffer, the state reset, and returned.
        /// </summary>
        public static CSTLoaderV2Response DataParse(List<byte> buffer, ref int index, ref bool isHeadParsed, ref bool isLengthLowerParsed, ref int headLength)
        {
            while (index < buffer.Count)
            {
                if (!isHeadParsed)
                {
                    if (buffer[0] == CSTLoaderV2Command.Head)
                    {
                        isHeadParsed = true;
                        index = 1;
                    }
                    else
                    {
                        buffer.RemoveAt(0);
                    }
                    continue;
                }
                if (!isLengthLowerParsed)
                {
                    headLength = buffer[index++];
                    isLengthLowerParsed = true;
                    continue;
                }
                if (index == 2)
                {
                    headLength |= buffer[index++] << 8;
                    continue;
                }
                index++;
                if (index < headLength + 5)
                    continue;
                var response = new CSTLoaderV2Response(buffer.GetRange(0, index));
                buffer.RemoveRange(0, response.IsValid ? index : 1);
                index = 0;
                isHeadParsed = false;
                isLengthLowerParsed = false;
                headLength = 0;
                if (response.IsValid)
                    return response;
            }
            return null;
        }
    }
}
