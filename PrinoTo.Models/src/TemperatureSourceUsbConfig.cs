/*
 * Struct listing the known USB temperature-source configurations, each a fixed instance with an
 * Id, a display TypeName and a PID/VID pair that only the private constructor sets. The static
 * constructor builds all seven once, and GetTypeList exposes six of them, leaving Unknown out.
 * Equality and the operators compare Id alone, Parse maps an id back to a listed instance, and
 * IsUnknown tests for Id 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models
{
    /// <summary>
    /// 温度源Usb配置
    /// </summary>
    public struct TemperatureSourceUsbConfig
    {
        /// <summary>
        /// Ids go up in steps of 100. 0 is reserved for Unknown and is also the Id of any default
        /// struct.
        /// </summary>
        public const int UNKNOWNID = 0;
        public const int ATCID = 100;
        public const int RTCID = 200;
        public const int UTCID = 300;
        public const int TCBOILID = 400;
        public const int TCBWATERID = 500;
        public const int TCFID = 600;

        private static TemperatureSourceUsbConfig _Unknown;
        private static TemperatureSourceUsbConfig _ATC;
        private static TemperatureSourceUsbConfig _RTC;
        private static TemperatureSourceUsbConfig _UTC;
        private static TemperatureSourceUsbConfig _TCBOil;
        private static TemperatureSourceUsbConfig _TCBWater;
        private static TemperatureSourceUsbConfig _TCF;

        #region Public Properties

        public int Id { get; set; }

        public string TypeName { get; set; }

        /// <summary>
        /// PID and VID have private setters, so outside code cannot change them. Their values come
        /// only from the constructor, and both are 0 on Unknown and on a default struct.
        /// </summary>
        public int PID { get; private set; }

        public int VID { get; private set; }

        public static TemperatureSourceUsbConfig Unknown
        {
            get { return _Unknown; }
        }

        public static TemperatureSourceUsbConfig ATC
        {
            get { return _ATC; }
        }
        public static TemperatureSourceUsbConfig RTC
        {
            get { return _RTC; }
        }
        public static TemperatureSourceUsbConfig UTC
        {
            get { return _UTC; }
        }
        public static TemperatureSourceUsbConfig TCBOil
        {
            get { return _TCBOil; }
        }
        public static TemperatureSourceUsbConfig TCBWater
        {
            get { return _TCBWater; }
        }
        public static TemperatureSourceUsbConfig TCF
        {
            get { return _TCF; }
        }

        #endregion


        #region Constructors
        static TemperatureSourceUsbConfig()
        {
            _Unknown = new TemperatureSourceUsbConfig(UNKNOWNID, "未知", 0, 0);
            // Every listed config shares the same VID value and has a distinct PID, so the PID is
            // what tells two of them apart.
            _ATC = new TemperatureSourceUsbConfig(ATCID, "ATC", 875, 11801);
            _RTC = new TemperatureSourceUsbConfig(RTCID, "RTC", 878, 11801);
            _UTC = new TemperatureSourceUsbConfig(UTCID, "UTC", 20875, 11801);
            _TCBOil = new TemperatureSourceUsbConfig(TCBOILID, "TCBOil", 902, 11801);
            _TCBWater = new TemperatureSourceUsbConfig(TCBWATERID, "TCBWater", 901, 11801);
            _TCF = new TemperatureSourceUsbConfig(TCFID, "TCF", 850, 11801);
        }

        private TemperatureSourceUsbConfig(int id, string name, int pid, int vid)
        {
            Id = id;
            TypeName = name;
            PID = pid;
            VID = vid;
        }
        #endregion

        #region Methods

        /// <summary>
        ///  获取列表
        /// </summary>
        public static List<TemperatureSourceUsbConfig> GetTypeList()
        {
            // A new list is built on each call, in the order the constants are numbered, without
            // Unknown.
            return new List<TemperatureSourceUsbConfig> {
                _ATC,
                _RTC,
                _UTC,
                _TCBOil,
                _TCBWater,
                _TCF
                };
        }
        #endregion

        #region Override

        public override string ToString()
        {
            return TypeName;
        }

        public static bool operator ==(TemperatureSourceUsbConfig p1, TemperatureSourceUsbConfig p2)
        {
            // Compares Id only; PID, VID and TypeName play no part.
            return p1.Id == p2.Id ? true : false;
        }

        public static bool operator !=(TemperatureSourceUsbConfig p1, TemperatureSourceUsbConfig p2)
        {
            return p1.Id == p2.Id ? false : true;
        }

        public override bool Equals(object obj)
        {
            try
            {
                // Null or another boxed type makes the unboxing cast throw, which the catch turns
                // into false.
                TemperatureSourceUsbConfig p = (TemperatureSourceUsbConfig)obj;
                return Id == p.Id;
            }
            catch
            {
                return false;
            }
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public bool IsUnknown()
        {
            return Id == TemperatureSourceUsbConfig.Unknown.Id;
        }

        public static TemperatureSourceUsbConfig Parse(int id)
        {
            var typeList = GetTypeList();
            // An id not in the list, such as 700 or 0, returns
            // default(TemperatureSourceUsbConfig), with Id, PID and VID all 0 and TypeName null.
            // IsUnknown is true for it, but ToString returns null.
            return typeList.FirstOrDefault(t => t.Id == id);
        }
        #endregion
    }
}
