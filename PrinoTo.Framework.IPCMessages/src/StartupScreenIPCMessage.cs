/*
 * A serializable IPC message with two flags that default to false and a string that defaults to
 * null.
 */
using System;

namespace PrinoTo.Framework.IPCMessages
{
    [Serializable]
    public class StartupScreenIPCMessage : IPCMessage
    {
        public bool IsDark { get; set; } = false;
        public string ShowMessage { get; set; } = null;
        public bool IsEnterMainPage { get; set; } = false;
    }
}
