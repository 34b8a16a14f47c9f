using System.Text;
using Obdalio.Comm.Dispatcher;

namespace Obdalio.Protocols.Universal
{
    /// <summary>
    /// A raw telegram whose reply is ASCII text ended by any of the terminator characters.
    /// </summary>
    public class iUniversalCommand : ICommand
    {
        public byte[] Telegram { get; private set; }

        public char[] Terminators { get; private set; }

        public iUniversalCommand(byte[] telegram, char[] terminators)
        {
            Telegram = telegram;
            Terminators = terminators;
        }

        /// <summary>
        /// Takes the lines completed so far; line breaks before a line are dropped and empty lines
        /// skipped. Under CommandSpaceData a line without a space is skipped as well.
        /// </summary>
        public IResponse Parse(List<byte> received, IPolicy policy)
        {
            var style = (policy as iUniversalPolicy)?.TextStyle ?? iUniversalTextStyle.Line;
            string text = Encoding.ASCII.GetString(received.ToArray());
            int start = 0;
            int end;
            while ((end = text.IndexOfAny(Terminators, start)) >= 0)
            {
                string line = text.Substring(start, end - start).TrimStart('\r', '\n');
                start = end + 1;
                if (line.Length == 0)
                    continue;
                if (style == iUniversalTextStyle.CommandSpaceData && line.IndexOf(' ') < 0)
                    continue;
                return new iUniversalResponse(line);
            }
            return null;
        }
    }
}
