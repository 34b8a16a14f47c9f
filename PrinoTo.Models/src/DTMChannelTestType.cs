/*
 * Defines the DTM channel kinds as a small value type with two fixed members, RTD with ID 1001 and
 * TC with ID 1002, built once in the static constructor. Identity rests on ID alone: ==, !=,
 * Equals and GetHashCode all compare or return ID and ignore Name. Parse maps an ID back to a
 * member by searching the list from GetMeasureTypeList.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models
{
    /// <summary>
    /// DTM通道类型
    /// </summary>
    public struct DTMChannelTestType
    {
        static DTMChannelTestType _RTD;
        static DTMChannelTestType _TC;

        int _ID;
        string _Name;


        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Because this is a struct, the getter returns a copy, so setting ID or Name on the result
        /// leaves the shared RTD value unchanged.
        /// </summary>
        public static DTMChannelTestType RTD
        {
            get { return DTMChannelTestType._RTD; }
        }

        public static DTMChannelTestType TC
        {
            get { return DTMChannelTestType._TC; }
        }

        static DTMChannelTestType()
        {
            _RTD = new DTMChannelTestType(1001, "RTD");
            _TC = new DTMChannelTestType(1002, "TC");


        }

        private DTMChannelTestType(int id, string name)
        {
            this._ID = id;
            this._Name = name;
        }


        /// <summary>
        /// 获取DTM通道类型列表
        /// </summary>
        public static List<DTMChannelTestType> GetMeasureTypeList()
        {

            // A new list is built on each call, so a caller that edits it does not affect later
            // calls.
            return new List<DTMChannelTestType>() { RTD, TC};
        }


        public override string ToString()
        {
            return this.Name;
        }

        public static bool operator ==(DTMChannelTestType p1, DTMChannelTestType p2)
        {
            return (p1.ID == p2.ID);
        }


        public static bool operator !=(DTMChannelTestType p1, DTMChannelTestType p2)
        {
            return (p1.ID != p2.ID);
        }

        public override bool Equals(object obj)
        {
            try
            {
                // A null obj fails the unboxing and any other type fails the cast; both exceptions
                // land in the catch and yield false.
                DTMChannelTestType op2 = (DTMChannelTestType)obj;
                return (this.ID == op2.ID);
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
        /// 根据ID在所有DTM通道类型中查找对应的对象
        /// </summary>
        /// <param name="id"></param>
        public static DTMChannelTestType Parse(int id)
        {
            List<DTMChannelTestType> typeList = GetMeasureTypeList();

            // An unknown ID returns default(DTMChannelTestType), which has ID 0 and a null Name,
            // so its ToString returns null. For example, Parse(1002) gives TC, while Parse(5)
            // gives that empty value.
            return typeList.FirstOrDefault(t => t.ID == id);
        }
    }
}
