/*
 * Struct enumerating the two sensor types, TC and RTD, as fixed instances built once by the static
 * constructor. Ids 100 and 200 are the keys: equality, the operators and the hash use Id only, and
 * Parse turns a stored id back into the matching instance. ToString returns ResxName.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models
{
    /// <summary>
    /// 传感器类型
    /// </summary>
    public struct SensorTypeVM
    {
        public const int TCID = 100;
        public const int RTDID = 200;
        private static SensorTypeVM _TC;
        private static SensorTypeVM _RTD;

        #region Public Properties
        public int Id { get; set; }
        public string ResxName { get; set; }

        public static SensorTypeVM TC
        {
            get { return _TC; }
        }

        public static SensorTypeVM RTD
        {
            get { return _RTD; }
        }

        #endregion

        #region Constructors

        static SensorTypeVM()
        {
            _TC = new SensorTypeVM(TCID, "TC");
            _RTD = new SensorTypeVM(RTDID, "RTD");
        }

        private SensorTypeVM(int id, string resxName)
        {
            Id = id;
            ResxName = resxName;
        }

        #endregion

        #region Methods

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        public static List<SensorTypeVM> GetTypeList()
        {
            // A fresh list is built per call, holding copies of the two structs in TC, RTD order.
            return new List<SensorTypeVM> {
                _TC,
                _RTD
            };
        }
        #endregion

        #region Override

        public override string ToString()
        {
            return ResxName;
        }

        public static bool operator ==(SensorTypeVM p1, SensorTypeVM p2)
        {
            return p1.Id == p2.Id ? true : false;
        }

        public static bool operator !=(SensorTypeVM p1, SensorTypeVM p2)
        {
            return p1.Id == p2.Id ? false : true;
        }

        public override bool Equals(object obj)
        {
            try
            {
                // Unboxing null or another type throws, and the catch maps that to false.
                SensorTypeVM p = (SensorTypeVM)obj;
                return Id == p.Id;
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return Id;
        }

        public static SensorTypeVM Parse(int id)
        {
            var typeList = GetTypeList();
            // No match, for example Parse(0), gives the default struct with Id 0 and ResxName
            // null, which equals neither TC nor RTD.
            return typeList.FirstOrDefault(t => t.Id == id);
        }
        #endregion
    }
}
