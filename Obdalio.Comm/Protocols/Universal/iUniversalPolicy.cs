/*
 * Holds the reply timeout and the text style that iUniversalCommand.Parse reads to pick which
 * received line is the reply.
 */
using Obdalio.Comm.Dispatcher;

namespace Obdalio.Protocols.Universal
{
    public class iUniversalPolicy : IPolicy
    {
        public int TimeoutMilliSeconds { get; private set; }

        public iUniversalTextStyle TextStyle { get; private set; }

        public iUniversalPolicy(int timeoutMilliSeconds, iUniversalTextStyle textStyle = iUniversalTextStyle.Line)
        {
            TimeoutMilliSeconds = timeoutMilliSeconds;
            TextStyle = textStyle;
        }
    }
}
