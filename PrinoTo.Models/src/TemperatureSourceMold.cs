using PrinoTo.Devices.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models
{
    /// <summary>
    /// 温度源型号模型
    /// </summary>
    public class TemperatureSourceMold
    {
        public const string UNKNOWNID = "";
        public const string CONSTID = "4178a7bc2166fee9";
        public const string TELVERIAID = "978ec02e0ba48c3b";

        private static TemperatureSourceMold _Unknown;
        private static TemperatureSourceMold _ConST;
        private static TemperatureSourceMold _Telveria;

        #region Public Properties

        public string Id { get; set; }
        public string TypeName { get; set; }
        public string ResxName { get; set; }

        /// <summary>
        /// 扫描器反射类型
        /// </summary>
        public string ScannerRefectionType { get; set; }

        /// <summary>
        /// 此类型温度源支持的通信方式列表
        /// </summary>
        public List<CommunicationType> SupportCommunicationTypes { get; set; }


        /// <summary>
        /// 温度源设备型号默认的通信配置，默认值为TCP网络方式
        /// </summary>
        public CommConfig DefaultCommConfig { get; set; }

        public bool IsAutoScan { get; set; }

        public static TemperatureSourceMold Unknown
        {
            get { return _Unknown; }
        }

        public static TemperatureSourceMold ConST
        {
            get { return _ConST; }
        }

        public static TemperatureSourceMold Telveria
        {
            get { return _Telveria; }
        }
        #endregion

        /// <summary>
        /// Parse uses this public constructor to build a placeholder for an unlisted id. All
        /// properties start null or false.
        /// </summary>
        public TemperatureSourceMold()
        {
        }

        #region Constructors

        static TemperatureSourceMold()
        {
            // ConST and Telveria receive this same list and the same NetworkCommConfig object, so a
            // change made through one mold shows up in the other.
            List<CommunicationType> supportTemptureSourceCommType = new List<CommunicationType> {
                CommunicationType.Network,
                CommunicationType.USB
            };
            NetworkCommConfig constTCPDefaultConfig = new NetworkCommConfig
            {
                IPAddress = "0.0.0.0",
                Port = 8800,
                CommType = CommunicationType.Network,
            };

            // Unknown has neither communication types nor a default config, since both are null,
            // and IsAutoScan is false.
            _Unknown = new TemperatureSourceMold(UNKNOWNID, "未知", "Unknown", string.Empty, null, null, false);

            // ScannerRefectionType holds "Namespace.Type,Assembly", the assembly-qualified form
            // that Type.GetType accepts.
            _ConST = new TemperatureSourceMold(CONSTID, "ConST", "ConST", "PrinoTo.Devices.TemperatureSource.Telveria.TelveriaTemperatureSourceScanner,PrinoTo.Devices.TemperatureSource",
                supportTemptureSourceCommType, constTCPDefaultConfig, true);

            _Telveria = new TemperatureSourceMold(TELVERIAID, "Telveria", "Telveria", "PrinoTo.Devices.TemperatureSource.Telveria.TelveriaTemperatureSourceScanner,PrinoTo.Devices.TemperatureSource",
                supportTemptureSourceCommType, constTCPDefaultConfig, true);
        }

        private TemperatureSourceMold(string id, string name, string resxName, string scannerRefectionType, List<CommunicationType> supportCommunicationTypes, NetworkCommConfig defaultCommConfig, bool isautoScan)
        {
            Id = id;
            TypeName = name;
            ResxName = resxName;
            ScannerRefectionType = scannerRefectionType;
            SupportCommunicationTypes = supportCommunicationTypes;
            DefaultCommConfig = defaultCommConfig;
            IsAutoScan = isautoScan;

        }
        #endregion

        #region Methods

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        public static List<TemperatureSourceMold> GetTypeList()
        {
            // Unknown is not listed, so Parse never returns the Unknown instance.
            return new List<TemperatureSourceMold> {
                _ConST,
                _Telveria
                };
        }

        #endregion

        #region Override

        public override string ToString()
        {
            return TypeName;
        }

        /// <summary>
        /// Two null operands are equal; a single null operand makes reading Id throw, and the catch reports not equal.
        /// </summary>
        public static bool operator ==(TemperatureSourceMold p1, TemperatureSourceMold p2)
        {
            if (ReferenceEquals(p1, p2))
                return true;
            try
            {
                return p1.Id == p2.Id ? true : false;

            }
            catch (Exception)
            {

                return false;
            }
        }

        /// <summary>
        /// Mirrors ==: two null operands are equal; a single null operand throws on Id and the catch reports unequal.
        /// </summary>
        public static bool operator !=(TemperatureSourceMold p1, TemperatureSourceMold p2)
        {
            if (ReferenceEquals(p1, p2))
                return false;
            try
            {
                return p1.Id != p2.Id ? true : false;

            }
            catch (Exception)
            {

                return true;
            }

        }

        public override bool Equals(object obj)
        {
            try
            {
                TemperatureSourceMold p = (TemperatureSourceMold)obj;
                return Id == p.Id;
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return Id == null ? 0 : Id.GetHashCode();
        }

        public bool IsUnknown()
        {
            return Id == TemperatureSourceMold.Unknown.Id;
        }

        public static TemperatureSourceMold Parse(string id)
        {
            var typeList = GetTypeList();
            var currentTemperatureSourceMold = typeList.FirstOrDefault(t => t.Id == id);
            // object.Equals is used for the null check, bypassing the overloaded ==.
            if (Equals(currentTemperatureSourceMold, null))
            {
                // An unlisted id gives a new mold whose Id and TypeName are that id. Its lists and
                // config stay null, and IsAutoScan is false.
                return new TemperatureSourceMold
                {
                    Id = id,
                    TypeName = id
                };
            }
            return currentTemperatureSourceMold;
        }
        #endregion
    }
}
