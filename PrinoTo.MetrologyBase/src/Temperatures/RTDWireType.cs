/*
 * Represents how a resistance thermometer is wired, as a small value type with four fixed
 * instances: unknown, two-wire, three-wire and four-wire. Identity rests only on ID (0, 10, 20,
 * 30), which ==, !=, Equals and GetHashCode all compare; Value and the names take no part in
 * equality. Parse and GetWireTypeValue translate from the ID, and GetRTDWireTypes lists the three
 * real wirings without Unknow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.MetrologyBase.Temperatures
{
    [Serializable]
    public struct RTDWireType
    {
        static readonly RTDWireType _Unknow;
        static readonly RTDWireType _Wire2;
        static readonly RTDWireType _Wire3;
        static readonly RTDWireType _Wire4;

        private byte _ID;

        /// <summary>
        /// ID has a public setter, so changing it on a copy changes which built-in instance that
        /// copy compares equal to.
        /// </summary>
        public byte ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private byte _Value;

        public byte Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        private string _WireName;

        public string WireName
        {
            get { return _WireName; }
            set { _WireName = value; }
        }

        private string _RTDName;

        public string RTDName
        {
            get 
            {
                // A default value, such as one returned by Parse for an unrecognised ID, has a
                // null name and reads Unknow's RTDName instead.
                if (_RTDName == null) _RTDName = RTDWireType.Unknow.RTDName;
                return _RTDName; 
            }
            set { _RTDName = value; }
        }

        public static RTDWireType Unknow 
        {
             get 
            {
                return _Unknow; 
            }
        }
         
        public static RTDWireType Wire2
        {
             get 
            {
                return _Wire2; 
            }
        }
         
        public static RTDWireType Wire3
        {
             get 
            {
                return _Wire3; 
            }
        }
        
        public static RTDWireType Wire4 
        {
             get 
            {
                return _Wire4; 
            }
        }
        static RTDWireType()
        {
            _Unknow = new RTDWireType(id: 0, value: 0, wireName: "", rdzName: "");
            _Wire2 = new RTDWireType(id: 10, value: 2, wireName: "", rdzName: "");
            _Wire3    = new RTDWireType(id: 20, value: 3, wireName: "", rdzName: "");
            _Wire4    = new RTDWireType(id: 30, value: 4, wireName: "", rdzName: "");
        }

        private RTDWireType(byte id, byte value,  string wireName, string rdzName)
        {
            _ID = id;
            _Value = value;
            _WireName = wireName;
            _RTDName = rdzName;
         
        }

        /// <summary>
        /// 获取RTD连线方式
        /// </summary>
        /// <returns></returns>
        public static List<RTDWireType> GetRTDWireTypes()
        {
            return new List<RTDWireType>
            {
                RTDWireType.Wire2, RTDWireType.Wire3, RTDWireType.Wire4
            };
        }

        public override string ToString()
        {
            return this.WireName;
        }

        public static bool operator ==(RTDWireType p1, RTDWireType p2)
        {
            return p1.ID == p2.ID;
        }

        public static bool operator !=(RTDWireType p1, RTDWireType p2)
        {
            return !(p1.ID == p2.ID);
        }

        public override bool Equals(object obj)
        {
            try
            {
                // Unboxing throws for null or any other type, and the catch turns that into false.
                // Only a boxed RTDWireType can compare equal.
                RTDWireType temp = (RTDWireType)obj;
                return this.ID == temp.ID;
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return this.ID;
        }

        /// <summary>
        /// Searches only Wire2, Wire3 and Wire4. Any other ID, 0 included, yields
        /// default(RTDWireType), whose ID is 0, so IsUnknown on it is true. For example, Parse(20)
        /// gives Wire3, and Parse(25) gives a default value equal to Unknow.
        /// </summary>
        public static RTDWireType Parse(byte id)
        {
            List<RTDWireType> list = GetRTDWireTypes();
            return list.FirstOrDefault(t => t.ID == id);
        }

        /// <summary>
        /// 是否是Unknow类型
        /// </summary>
        /// <returns></returns>
        public bool IsUnknown()
        {
            return this == RTDWireType.Unknow;
        }

        /// <summary>
        /// Maps by ID, not by the Value field, so a value whose Value was set by hand still reports
        /// the count implied by its ID. IDs that match none of the three give 0.
        /// </summary>
        public byte GetWireTypeValue()
        {
            if (this.ID == RTDWireType.Wire2.ID) return 2;
            else if (this.ID == RTDWireType.Wire3.ID) return 3;
            else if (this.ID == RTDWireType.Wire4.ID) return 4;
            else return 0;
        }
    }
}
