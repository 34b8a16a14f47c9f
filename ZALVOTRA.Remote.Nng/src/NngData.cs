/*
 * Static relay between the backend's published messages and the Remote's listeners. RS232
 * subscriptions attach straight to the shared model's event, and this class keeps no list of them.
 * UpdateProtocol decodes the protocol info and compares it with the last info kept, by name,
 * library path and address.
 */
using System;
using NngInteractiveFramework;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.Remot.Nng
{
    /// <summary>
    /// The serial-link and protocol settings the backend publishes every second; each event fires
    /// only when the setting changes. The RS232 state is NngInteractiveFramework's NngModelDefine.
    /// </summary>
    public static class NngData
    {
        static NngProtocolInfo s_ProtocolInfo;

        public static event Action<NngRS232> UpdateRS232Event
        {
            add { NngModelDefine.Entity.UpdateRS232Event += value; }
            remove { NngModelDefine.Entity.UpdateRS232Event -= value; }
        }

        public static event Action<NngProtocolInfo> UpdateProtocolInfoEvent;

        public static void UpdateR232(NngPubSubCommMsg msg)
        {
            NngModelDefine.Entity.UpdateRS232(msg);
        }

        public static void UpdateProtocol(NngPubSubCommMsg msg)
        {
            try
            {
                var info = msg.GetNngModel<NngProtocolInfo>();
                if (info == null)
                    return;
                var last = s_ProtocolInfo;
                // A first message always counts as a change, and so does a new address with the
                // same name and library.
                if (last == null || last.Name != info.Name || last.DllPath != info.DllPath || last.Address != info.Address)
                {
                    // Stored before the event runs, so a listener that throws leaves this as the
                    // last info, and the same message won't fire again.
                    s_ProtocolInfo = info;
                    UpdateProtocolInfoEvent?.Invoke(info);
                }
            }
            catch
            {
            }
        }
    }
}
