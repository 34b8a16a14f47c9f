/*
 * One recorded row keyed by ID, linking a session and a device serial number to data text, its
 * time and an aligned time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PrinoTo.Models
{
    public class XRecorderData
    {
        [Key]
        public string ID { get; set; }
        public string SessionID { get; set; }
        public string DeviceSN { get; set; }

        public DateTime Time { get; set; }
        public string Data { get; set; }
        public DateTime AlignTime { get; set; }
    }
}
