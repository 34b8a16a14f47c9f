using System;

namespace PrinoTo.Framework.IPCMessages
{
    /// <summary>
    /// Base abstract class which all IPC messages need to subclass
    /// </summary>
    [Serializable]
    public abstract class IPCMessage
    {
    }
}
