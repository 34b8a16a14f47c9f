/*
 * Lists the choices for the low-power timeout as a value type with six fixed entries. Each ItemId
 * matches the duration named in DisplayName in seconds, such as 300 for "5Minute", and -1 stands
 * for "Never". Equality and hashing rest on ItemId alone, so DisplayName and IsCurrent play no
 * part in ==, Equals or GetHashCode. Parse maps a stored ID back to an entry and falls back to
 * "Never" when the ID is not found.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models
{
    public struct LowPowerTimeMode
    {
        #region  定义值
        public const int UNKNOWN = 0;

        /// <summary>
        /// Its ID of 0 is not among the GetTypeList entries, so Parse never returns this value.
        /// </summary>
        private static LowPowerTimeMode _Unknown;
        #endregion
        #region 属性
        public int ItemId
        {
            get;
            set;
        }
        public string DisplayName
        {
            get;
            set;
        }          

        public bool IsCurrent
        {
            get;
            set;
        }
        #endregion

        public static LowPowerTimeMode Unknown
        {
            get { return _Unknown; }
        }

        static LowPowerTimeMode()
        {
            _Unknown = new LowPowerTimeMode(UNKNOWN, "Unknown", false);
        }

        public LowPowerTimeMode(int id, string resxName, bool isCurrent)
        {
            this.ItemId = id;
            this.DisplayName = resxName;
            this.IsCurrent = isCurrent;
        }

        /// <summary>
        /// The list is built fresh on each call, so setting IsCurrent on one entry does not carry
        /// over to later calls.
        /// </summary>
        public static List<LowPowerTimeMode> GetTypeList()
        {
            return new List<LowPowerTimeMode>()
                {
                    new LowPowerTimeMode(-1, "Never",false),
                    new LowPowerTimeMode(30, "30Second", false),
                    new LowPowerTimeMode(60, "1Minute", false),
                    new LowPowerTimeMode(300, "5Minute", false),
                    new LowPowerTimeMode(900, "15Minute", false),
                    new LowPowerTimeMode(1800, "30Minute", false),
                };
        }

        public static LowPowerTimeMode GetDefaultValue()
        {
            return new LowPowerTimeMode(-1, "Never", false);
        }
        public override string ToString()
        {
            return this.DisplayName;
        }

        public static bool operator ==(LowPowerTimeMode p1, LowPowerTimeMode p2)
        {
            return (p1.ItemId == p2.ItemId);
        }

        public static bool operator !=(LowPowerTimeMode p1, LowPowerTimeMode p2)
        {
            return (p1.ItemId != p2.ItemId);
        }

        public override bool Equals(object obj)
        {
            try
            {
                LowPowerTimeMode op2 = (LowPowerTimeMode)obj;
                return (this.ItemId == op2.ItemId);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// default(LowPowerTimeMode) also has ItemId 0, so an unset value also counts as unknown.
        /// </summary>
        public bool IsUnknown()
        {
            return this.ItemId == Unknown.ItemId;
        }

        public override int GetHashCode()
        {
            return this.ItemId;
        }

        /// <summary>
        /// 根据ID查找对应项，找不到时返回默认值。
        /// </summary>
        /// <param name="id"></param>
        public static LowPowerTimeMode Parse(int id)
        {
            List<LowPowerTimeMode> typeList = GetTypeList();

            // The Any check turns a miss into the "Never" default instead of a zeroed struct. For
            // example, Parse(60) gives "1Minute", while Parse(45) or Parse(0) gives "Never" with
            // ID -1.
            bool exist = typeList.Any(t => t.ItemId == id);

            if (!exist)
            {
                return GetDefaultValue();
            }

            return typeList.FirstOrDefault(p => p.ItemId == id);
        }
    }
}
