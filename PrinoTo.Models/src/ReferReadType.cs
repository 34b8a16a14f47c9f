/*
 * Defines reference reading types, each a struct with an integer id, a ResxName and the list of
 * ReferReadChannel values it supports. Only Local has channels, the two DTM channels. Separate
 * lists give the types offered per host: GetTypeIPCList leaves out TemperatureSource, and
 * GetTypePCList holds only Others. Equality, hashing and Parse compare Id only.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models
{
    public struct ReferReadType
    {
        #region 类型Id定义 - 每次递加100
        public const int UNKNOWN = 0; // 未知
        public const int LOCAL = 100; // 一台机器
        public const int TEMPERATURESOURCE = 200; // 整机温度源

        public const int OTHERS = 300; // 其他类型
        #endregion

        #region 类型实例
        /// <summary>
        /// Not set in the static constructor, so it keeps the default value: Id 0, null ResxName
        /// and null Channels.
        /// </summary>
        private static ReferReadType _Unknown;

        private static ReferReadType _Local;

        /// <summary>
        /// 设备温度源
        /// </summary>
        private static ReferReadType _TemperatureSource;

        private static ReferReadType _Others;
        #endregion

        static ReferReadType()
        {

            // The list is built once here. Every copy of Local shares it, so adding to Channels
            // through any copy changes it for all.
            _Local = new ReferReadType(LOCAL, "LocalMachine", ReferReadChannel.GetDTMChannelList());
            // An empty list rather than null, so Channels can be enumerated for these two types
            // without a null check.
            _TemperatureSource = new ReferReadType(TEMPERATURESOURCE, "TemperatureSource", new List<ReferReadChannel>());
            _Others = new ReferReadType(OTHERS, "Other", new List<ReferReadChannel>());
        }

        private ReferReadType(int id, string resxName, List<ReferReadChannel> channels)
        {
            this.Id = id;
            this.ResxName = resxName;
            this.Channels = channels;
        }

        #region Property:

        public int Id { get; set; }

        public string ResxName { get; set; }

        /// <summary>
        /// 系统支持的通道
        /// </summary>
        public List<ReferReadChannel> Channels { get; set; }
        public static ReferReadType Unknown => _Unknown;

        public static ReferReadType Local => _Local;

        public static ReferReadType TemperatureSource => _TemperatureSource;

        public static ReferReadType Others => _Others;
        #endregion

        /// <summary>
        /// The order is Local, Others, TemperatureSource; Unknown is absent.
        /// </summary>
        public static List<ReferReadType> GetTypeList()
        {
            return new List<ReferReadType> {
                _Local,
                 _Others, _TemperatureSource
            };
        }

        /// <summary>
        /// IPC的读数类型，就是不允许使用温度源
        /// </summary>
        /// <returns></returns>
        public static List<ReferReadType> GetTypeIPCList()
        {
            return new List<ReferReadType> {
                 _Local,
                 _Others
            };
        }


        /// <summary>
        /// PC的读数类型，没有本机
        /// </summary>
        /// <returns></returns>
        public static List<ReferReadType> GetTypePCList()
        {
            return new List<ReferReadType> {
                _Others
            };
        }

        #region Method

        public override string ToString()
        {
            return ResxName;
        }

        public static bool operator ==(ReferReadType p1, ReferReadType p2)
        {

            return (p1.Id == p2.Id);
        }

        public static bool operator !=(ReferReadType p1, ReferReadType p2)
        {

            return !(p1.Id == p2.Id);
        }

        /// <summary>
        /// 未知的读数类型
        /// </summary>
        /// <returns></returns>
        public bool IsUnknown() => (this.Id == ReferReadType.Unknown.Id);

        /// <summary>
        /// Null or a value of another type makes the cast throw, and that is caught as false.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                var p1 = (ReferReadType)obj;

                return (this.Id == p1.Id);
            }
            catch { return false; }
        }

        public override int GetHashCode()
        {
            return this.Id;
        }

        #endregion

        /// <summary>
        /// An unmatched id, 0 included, returns the default struct with null Channels, which
        /// reports IsUnknown true.
        /// </summary>
        public static ReferReadType Parse(int id)
        {

            var typeList = GetTypeList();
            return typeList.FirstOrDefault(t => t.Id == id);
        }
    }
}
