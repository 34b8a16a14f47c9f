/*
 * Models a closed set of two acquisition device models as a struct whose only instances are built
 * once in the static constructor and exposed through read-only static properties. Equality, the ==
 * and != operators and the hash all use Id alone. Parse maps a stored integer back to one of the
 * listed instances by scanning GetTypeList.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models
{
    /// <summary>
    /// 设备型号
    /// </summary>
    public struct AcquisitionDeviceModel
    {
        /// <summary>
        /// Parse matches against these ids. A default struct has Id 0 and so equals neither model.
        /// </summary>
        public const int CONST630A1 = 100;
        public const int CONST630R1 = 200;
        public const string CONST630A1NAME = "ConST630-A1";
        public const string CONST630R1NAME = "ConST630-R1";
        private static AcquisitionDeviceModel _ConST630A1;
        private static AcquisitionDeviceModel _ConST630R1;



        #region Public Properties

        public int Id { get; set; }
        public string TypeName { get; set; }

        public static AcquisitionDeviceModel ConST630A1
        {
            get { return _ConST630A1; }
        }

        public static AcquisitionDeviceModel ConST630R1
        {
            get { return _ConST630R1; }
        }
        #endregion

        #region Constructors
        static AcquisitionDeviceModel()
        {
            _ConST630A1 = new AcquisitionDeviceModel(CONST630A1, CONST630A1NAME);
            _ConST630R1 = new AcquisitionDeviceModel(CONST630R1, CONST630R1NAME);
        }

        private AcquisitionDeviceModel(int id, string name)
        {
            Id = id;
            TypeName = name;
        }
        #endregion

        #region Methods

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        public static List<AcquisitionDeviceModel> GetTypeList()
        {
            // A new list is built on every call, so callers can add or remove items without
            // affecting later calls or the static instances.
            return new List<AcquisitionDeviceModel> {
                _ConST630A1,
                _ConST630R1,
            };
        }
        #endregion

        #region Override

        public override string ToString()
        {
            return TypeName;
        }

        public static bool operator ==(AcquisitionDeviceModel p1, AcquisitionDeviceModel p2)
        {
            // Only Id is compared, so a value with Id 100 equals ConST630A1 whatever its TypeName.
            return p1.Id == p2.Id ? true : false;
        }

        public static bool operator !=(AcquisitionDeviceModel p1, AcquisitionDeviceModel p2)
        {
            return p1.Id == p2.Id ? false : true;
        }

        public override bool Equals(object obj)
        {
            try
            {
                // A null or a boxed value of another type makes this unboxing cast throw, and the
                // catch turns that into false.
                AcquisitionDeviceModel p = (AcquisitionDeviceModel)obj;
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

        public static AcquisitionDeviceModel Parse(int id)
        {
            var typeList = GetTypeList();
            // An unmatched id such as 300 yields default(AcquisitionDeviceModel), with Id 0 and
            // TypeName null, so ToString on it returns null.
            return typeList.FirstOrDefault(t => t.Id == id);
        }
        #endregion
    }
}
