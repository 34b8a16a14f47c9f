/*
 * Defines the two ways of communicating with a temperature source, Auto and Manual, as struct
 * instances with integer ids and ResxNames; unlike the sibling types, it has no Unknown id or
 * instance.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models
{
    public struct TemperatureSourceCommType
    {
        #region 类型Id定义 - 每次递加100
        public const int AUTO = 100;

        public const int MANUAL = 200;
        #endregion

        #region 类型实例
        private static TemperatureSourceCommType _Auto;

        private static TemperatureSourceCommType _Manual;
        #endregion

        static TemperatureSourceCommType()
        {
            _Auto = new TemperatureSourceCommType(AUTO, "Automatic");
            _Manual = new TemperatureSourceCommType(MANUAL, "Manual");
        }

        private TemperatureSourceCommType(int id, string resxName)
        {
            this.Id = id;
            this.ResxName = resxName;
        }

        #region Property:

        public int Id { get; set; }

        public string ResxName { get; set; }

        public static TemperatureSourceCommType Auto => _Auto;

        public static TemperatureSourceCommType Manual => _Manual;

        #endregion

        /// <summary>
        /// Builds a fresh list of both instances on each call; Parse searches this list.
        /// </summary>
        public static List<TemperatureSourceCommType> GetTypeList()
        {
            return new List<TemperatureSourceCommType> {
                _Auto,
                 _Manual
            };
        }

        #region Method

        /// <summary>
        /// Returns ResxName, for example "Automatic" for Auto.
        /// </summary>
        public override string ToString()
        {
            return ResxName;
        }

        public static bool operator ==(TemperatureSourceCommType p1, TemperatureSourceCommType p2)
        {

            return (p1.Id == p2.Id);
        }

        public static bool operator !=(TemperatureSourceCommType p1, TemperatureSourceCommType p2)
        {

            return !(p1.Id == p2.Id);
        }

        /// <summary>
        /// A null or non-matching argument makes the cast throw, and that is caught and yields
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                var p1 = (TemperatureSourceCommType)obj;

                return (this.Id == p1.Id);
            }
            catch { return false; }
        }

        /// <summary>
        /// The hash is the Id itself, matching the Id-only equality above.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id;
        }



        #endregion

        /// <summary>
        /// An id other than 100 or 200 returns the default struct, with Id 0 and a null ResxName.
        /// It equals neither Auto nor Manual, and with no IsUnknown here it can only be recognised
        /// by its Id of 0.
        /// </summary>
        public static TemperatureSourceCommType Parse(int id)
        {

            var typeList = GetTypeList();
            return typeList.FirstOrDefault(t => t.Id == id);
        }
    }
}
