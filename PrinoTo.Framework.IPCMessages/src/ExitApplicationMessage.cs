/*
 * Carries no fields, so only its type sets it apart from other IPC messages.
 */
using System;

namespace PrinoTo.Framework.IPCMessages
{
    [Serializable]
    public class ExitApplicationMessage : IPCMessage
    {
    }
}
