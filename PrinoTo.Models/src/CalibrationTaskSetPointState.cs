/*
 * A fixed set of six set-point states, modelled as a struct with an integer Id and a name. The
 * states are built once in the static constructor and exposed through static properties. Identity
 * rests on Id alone: ==, !=, Equals and GetHashCode all compare or return Id, so ResxName plays no
 * part. Parse maps a stored integer back to a state by scanning GetTypeList, which is how the
 * persisted IDs in the progress and set-point models become states.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models
{
    /// <summary>
    /// 校准检测点的状态
    /// </summary>
    public struct CalibrationTaskSetPointState
    {
        /// <summary>
        /// IDs run from 100 to 600 in steps of 100. None is 0, so the default struct never equals a
        /// named state.
        /// </summary>
        public const int TOBEEXECUTED = 100;
        public const int EXECUTING = 200;
        public const int UNDONE = 300;
        public const int DONE = 400;
        public const int PASSED = 500;
        public const int UNPASS = 600;

        /// <summary>
        /// 状态对象ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The name ToString returns; equality ignores it.
        /// </summary>
        public string ResxName { get; set; }

        private static CalibrationTaskSetPointState _ToBeExecuted;
        private static CalibrationTaskSetPointState _Executing;
        private static CalibrationTaskSetPointState _UnDone;
        private static CalibrationTaskSetPointState _Done;
        private static CalibrationTaskSetPointState _UnPass;
        private static CalibrationTaskSetPointState _Passed;


         /// <summary>
        /// 未进行
        /// </summary>
        public static CalibrationTaskSetPointState ToBeExecuted
        {
            get => _ToBeExecuted;
        }
        /// <summary>
        /// 进行中
        /// </summary>
        public static CalibrationTaskSetPointState Executing
        {
            get => _Executing;
        }
        /// <summary>
        /// 未完成
        /// </summary>
        public static CalibrationTaskSetPointState UnDone
        {
            get => _UnDone;
        }
        /// <summary>
        /// 完成
        /// </summary>
        public static CalibrationTaskSetPointState Done
        {
            get => _Done;
        }

        /// <summary>
        /// 不合格
        /// </summary>
        public static CalibrationTaskSetPointState UnPass
        {
            get => _UnPass;
        }
        /// <summary>
        /// 合格
        /// </summary>
        public static CalibrationTaskSetPointState Passed
        {
            get => _Passed;
        }

        static CalibrationTaskSetPointState()
        {
            _ToBeExecuted = new CalibrationTaskSetPointState(TOBEEXECUTED, "ToBeCalibrated");
            _Executing = new CalibrationTaskSetPointState(EXECUTING, "InCalibration");
            _UnDone = new CalibrationTaskSetPointState(UNDONE, "Undone");
            _Done = new CalibrationTaskSetPointState(DONE, "Finish");
            _Passed = new CalibrationTaskSetPointState(PASSED, "Adopt");
            _UnPass = new CalibrationTaskSetPointState(UNPASS, "Fail");
        }

        /// <summary>
        /// Private, so outside code gets states from the statics, Parse or default rather than by
        /// constructing them.
        /// </summary>
        private CalibrationTaskSetPointState(int id, string resxName)
        {
            this.Id = id;
            this.ResxName = resxName;
        }

        public static List<CalibrationTaskSetPointState> GetTypeList()
        {
            // Returns a new list on each call, ordered by Id ascending. Passed precedes UnPass
            // here even though their fields are declared the other way round.
            return new List<CalibrationTaskSetPointState>() { _ToBeExecuted, _Executing, _UnDone, _Done, _Passed, _UnPass };
        }

        public override string ToString()
        {
            return this.ResxName;
        }
        public static bool operator ==(CalibrationTaskSetPointState p1, CalibrationTaskSetPointState p2)
        {
            return p1.Id == p2.Id;
        }

        public static bool operator !=(CalibrationTaskSetPointState p1, CalibrationTaskSetPointState p2)
        {

            return p1.Id != p2.Id;
        }

        public override bool Equals(object obj)
        {
            try
            {
                // Unboxing null or an object of another type throws; the catch turns that into
                // false, so Equals(null) is false.
                CalibrationTaskSetPointState s = (CalibrationTaskSetPointState)obj;
                return this.Id == s.Id;
            }
            catch
            {
                return false;
            }

        }

        public override int GetHashCode()
        {
            // The hash is the Id itself, consistent with Id-only equality.
            return this.Id;
        }

        public static CalibrationTaskSetPointState Parse(int id)
        {
            var list = GetTypeList();
            // Linear scan over a fresh list. An unknown id returns default, with Id 0 and ResxName
            // null, so its ToString returns null.
            return list.FirstOrDefault(t => t.Id == id);
        }
    }


}
