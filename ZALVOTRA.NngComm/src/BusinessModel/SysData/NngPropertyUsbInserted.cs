/*
 * Event shapes for USB storage: an insertion carries the drive roots, drive type and PNP device
 * id, and a removal carries only the PNP device id.
 */
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Specialized;

namespace ZALVOTRA.NngComm.BusinessModel.SysData
{
    public class NngUsbStorageInserted
    {
        public StringCollection DiskRoot { get; set; }
        public System.IO.DriveType DriveType { get; set; }
        public string PNPDeviceID { get; set; }
    }
    public class NngUsbStorageDelete
    {
        public string PNPDeviceID { get; set; }
    }

   
}
