/*
 * Defines a fixed set of five function states, each a struct value with a numeric Id, a type name
 * and a resource key. All five are built once in the static constructor and exposed through static
 * properties. Equality, the hash code and Parse all go by Id alone, so two values with the same Id
 * are equal whatever their names. ToString returns the resource key.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models.Interface
{
    public struct FunctionState
    {
        /// <summary>
        /// Ids are spaced by 100, and Parse recognises only these five.
        /// </summary>
        public const int UNKNOWNID = 0;
        public const int CANTRY = 100;
        public const int INTRY = 200;
        public const int ENDOFTRY = 300;
        public const int ACTIVATED = 400;

        /// <summary>
        /// Set by the static constructor. The properties below return copies of these struct
        /// values, so changing Id or a name on a returned value leaves the stored one as it was.
        /// </summary>
        private static FunctionState _Unknown;
        private static FunctionState _CanTry;
        private static FunctionState _InTry;
        private static FunctionState _EndOfTry;
        private static FunctionState _Activated;

        public int Id { get; set; }

        public string TypeName { get; set; }
        public string ResxName { get; set; }

        public static FunctionState Unknown { get { return _Unknown; } }
        public static FunctionState CanTry { get { return _CanTry; } }
        public static FunctionState InTry { get { return _InTry; } }
        public static FunctionState EndOfTry { get { return _EndOfTry; } }
        public static FunctionState Activated { get { return _Activated; } }

        static FunctionState()
        {
            _Unknown = new FunctionState(UNKNOWNID, "Abnormal", "Unknown");
            _CanTry = new FunctionState(CANTRY, "TrialAvailable", "CanTry");
            _InTry = new FunctionState(INTRY, "Remaining", "InTry");
            _EndOfTry = new FunctionState(ENDOFTRY, "Expired", "EenOfTry");
            _Activated = new FunctionState(ACTIVATED, "Activated", "Activated");
        }

        private FunctionState(int id, string typeName, string resxName)
        {
            Id = id;
            TypeName = typeName;
            ResxName = resxName;
        }

        public static List<FunctionState> GetTypeList()
        {
            // A new list is built on each call, so a caller can change it without affecting other
            // callers.
            var retVal = new List<FunctionState>() { _Unknown, _CanTry, _InTry, _EndOfTry, _Activated };

            return retVal;
        }

        public override string ToString()
        {
            // 表示したいものを返す
            return this.ResxName;
        }

        public static bool operator ==(FunctionState p1, FunctionState p2)
        {
            return p1.Id == p2.Id;
        }

        public static bool operator !=(FunctionState p1, FunctionState p2)
        {
            return !(p1.Id == p2.Id);
        }

        public override bool Equals(object obj)
        {
            // A null argument, or one that is not a FunctionState, makes the unboxing cast throw;
            // the exception is caught and the method returns false.
            try
            {
                var ct = (FunctionState)obj;
                return this.Id == ct.Id;
            }
            catch
            {
                return false;
            }
        }

        public bool IsUnknown()
        {
            return this.Id == Unknown.Id;
        }

        /// <summary>
        /// This matches Equals, which compares only Id.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id;
        }

        public static FunctionState Parse(int id)
        {
            var list = GetTypeList();
            // An unlisted Id gives default(FunctionState), with Id 0 and null names. For example,
            // Parse(250) returns a value that equals Unknown and for which IsUnknown is true.
            return list.FirstOrDefault(t => t.Id == id);
        }
    }
}
