/*
 * Defines a fixed set of calibration task states as struct instances keyed by integer ids spaced
 * 100 apart, each paired with a ResxName that ToString returns. The static constructor fills every
 * instance before any static member is used, and the static properties expose them. Equality,
 * hashing and Parse all go by Id alone, so a state rebuilt from an id compares equal to the
 * matching static instance.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models
{
    public struct CalibrationTaskState
    {
        #region 状态Id定义 - 每次递加100

        public const int UNKNOWNID = 0;

        /// <summary>
        /// 用于状态选择表标明可选择的状态
        /// </summary>
        public const int TOBEEXECUTED = 100;

        public const int UNDONE = 200;
        public const int DONE = 300;
        public const int QUALIFIED = 400;
        public const int UNQUALIFIED = 500;

        public const int EXECUTING = 600;

        #endregion 状态Id定义 - 每次递加100

        #region 状态实例

        private static CalibrationTaskState _Unknown;
        private static CalibrationTaskState _ToBeExecuted;
        private static CalibrationTaskState _UnDone;
        private static CalibrationTaskState _Done;
        private static CalibrationTaskState _Qualified;
        private static CalibrationTaskState _UnQualified;
        private static CalibrationTaskState _Executing;

        #endregion 状态实例

        static CalibrationTaskState()
        {
            // Built with UNKNOWNID (0), so IsUnknown and Parse(0) agree.
            _Unknown = new CalibrationTaskState(UNKNOWNID, "Unknown");
            _ToBeExecuted = new CalibrationTaskState(TOBEEXECUTED, "ToBeExecuted");
            _UnDone = new CalibrationTaskState(UNDONE, "Undone");
            _Done = new CalibrationTaskState(DONE, "Finish");
            _UnQualified = new CalibrationTaskState(UNQUALIFIED, "Unqualified");
            _Qualified = new CalibrationTaskState(QUALIFIED, "Qualified");
            _Executing = new CalibrationTaskState(EXECUTING, "InExecution");
        }

        private CalibrationTaskState(int id, string resxName)
        {
            Id = id;
            ResxName = resxName;
        }

        /// <summary>
        /// The setter is public, but the static properties hand out copies, so assigning Id on a
        /// returned value leaves the stored instance unchanged.
        /// </summary>
        public int Id { get; set; }

        public string ResxName { get; set; }

        public static CalibrationTaskState Unknown => _Unknown;

        public static CalibrationTaskState ToBeExecuted => _ToBeExecuted;

        public static CalibrationTaskState UnDone => _UnDone;

        public static CalibrationTaskState Done => _Done;

        public static CalibrationTaskState Qualified => _Qualified;

        public static CalibrationTaskState UnQualified => _UnQualified;

        public static CalibrationTaskState Executing => _Executing;

        /// <summary>
        /// Builds a new list on each call, with Unknown included, so a caller changing the list
        /// does not affect other callers.
        /// </summary>
        public static List<CalibrationTaskState> GetTypeList()
        {
            return new List<CalibrationTaskState>
            {
                _Unknown, _ToBeExecuted, _UnDone, _Done, _UnQualified, _Qualified, _Executing
            };
        }

        /// <summary>
        /// Returns ResxName rather than a display text: Done gives "Finish" and Executing gives
        /// "InExecution".
        /// </summary>
        public override string ToString()
        {
            return ResxName;
        }

        public static bool operator ==(CalibrationTaskState p1, CalibrationTaskState p2)
        {
            return p1.Id == p2.Id;
        }

        public static bool operator !=(CalibrationTaskState p1, CalibrationTaskState p2)
        {
            return !(p1.Id == p2.Id);
        }

        /// <summary>
        /// Null or an argument of any other type makes the unboxing cast throw, and that is caught
        /// and reported as false.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                var p1 = (CalibrationTaskState)obj;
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
        /// Linear search over GetTypeList. An unmatched id yields the default struct, whose Id 0
        /// makes it equal to Unknown and IsUnknown true, but whose ResxName is null. Example:
        /// Parse(300) gives Done and Parse(350) gives the default value.
        /// </summary>
        public static CalibrationTaskState Parse(int id)
        {
            var typeList = GetTypeList();
            return typeList.FirstOrDefault(t => t.Id == id);
        }
    }
}
