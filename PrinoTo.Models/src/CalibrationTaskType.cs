/*
 * Defines calibration task types as struct instances with integer ids, a TypeName that ToString
 * returns and a separate ResxName. Indication and User take TypeNames combined from two language
 * keys by MultiLanguageBase. GetTypeList holds the top-level types and GetUserTypeList holds the
 * user subtypes. Equality, hashing and Parse compare Id only.
 */
using System.Collections.Generic;
using System.Linq;
using PrinoTo.Configuration;

namespace PrinoTo.Models
{
    public struct CalibrationTaskType
    {

        #region 任务Id定义 - 每次递加100

        public const int UNKNOWNID = 0;

        public const int INDICATION = 100;

        public const int USER = 200;
        public const int USER_TC = 201;
        public const int USER_RTD = 202;

        #endregion 任务Id定义 - 每次递加100

        #region 任务实例

        private static CalibrationTaskType _Unknown;
        private static CalibrationTaskType _Indication;
        private static CalibrationTaskType _User;
        private static CalibrationTaskType _UserTc;
        private static CalibrationTaskType _UserRtd;

        #endregion 任务实例

        static CalibrationTaskType()
        {
            _Unknown = new CalibrationTaskType(UNKNOWNID, "Unknown", "Unknown");
            _Indication =
                new CalibrationTaskType(INDICATION,
                    MultiLanguageBase.CombineMultiLanguage(new List<string> {"Indication", "Calibration"}),
                    "Todo");
            _User = new CalibrationTaskType(USER, MultiLanguageBase.CombineMultiLanguage(new List<string> {"User", "Calibration"}), "Doing");
            // TypeName is stored exactly as written, trailing spaces included, and ToString
            // returns it that way.
            _UserTc = new CalibrationTaskType(USER_TC, "TC  ", "Doing");
            _UserRtd = new CalibrationTaskType(USER_RTD, "RTD", "Doing");
        }

        private CalibrationTaskType(int id, string name, string resxName)
        {
            Id = id;
            TypeName = name;
            ResxName = resxName;
        }

        public int Id { get; set; }

        public string TypeName { get; set; }
        public string ResxName { get; set; }

        public static CalibrationTaskType Unknown => _Unknown;

        public static CalibrationTaskType Indication => _Indication;

        public static CalibrationTaskType User => _User;

        public static CalibrationTaskType UserTc => _UserTc;

        public static CalibrationTaskType UserRtd => _UserRtd;


        /// <summary>
        /// Unknown and the two user subtypes are left out of this list, which is also the list
        /// Parse searches.
        /// </summary>
        public static List<CalibrationTaskType> GetTypeList()
        {
            return new List<CalibrationTaskType>
            {
                _Indication, _User
            };
        }

        public static List<CalibrationTaskType> GetUserTypeList()
        {
            return new List<CalibrationTaskType>
            {
                _UserTc, _UserRtd
            };
        }

        /// <summary>
        /// Unlike the sibling types, this returns TypeName, not ResxName.
        /// </summary>
        public override string ToString()
        {
            return TypeName;
        }

        public static bool operator ==(CalibrationTaskType p1, CalibrationTaskType p2)
        {
            return p1.Id == p2.Id;
        }

        public static bool operator !=(CalibrationTaskType p1, CalibrationTaskType p2)
        {
            return !(p1.Id == p2.Id);
        }

        /// <summary>
        /// A null argument or one of another type makes the cast throw, and that is caught as
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                var p1 = (CalibrationTaskType)obj;
                return Id == p1.Id;
            }
            catch
            {
                return false;
            }
        }

        public bool IsUnknown()
        {
            return Id == Unknown.Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }

        /// <summary>
        /// Finds only Indication (100) and User (200). Parse(201), Parse(202) or any other id gives
        /// the default struct with Id 0 and null names, which reports IsUnknown true.
        /// </summary>
        public static CalibrationTaskType Parse(int id)
        {
            var typeList = GetTypeList();
            return typeList.FirstOrDefault(t => t.Id == id);
        }
    }
}
