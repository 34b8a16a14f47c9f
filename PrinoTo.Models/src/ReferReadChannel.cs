/*
 * Defines the channels a reference reading can come from: two DTM channels plus internal and
 * external temperature sources. Each is a struct with an integer id and a ResxName.
 * GetDTMChannelList and GetTemperatureRefList split the four instances of GetTypeList into two
 * groups, and ReferReadType builds its Local channel list from the first. Equality, hashing and
 * Parse compare Id only.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models {
    public struct ReferReadChannel {
        #region 类型Id定义 - 每次递加100
        public const int UNKNOWN = 0;

        public const int DTMCHANNEL1 = 100;

        public const int DTMCHANNEL2 = 200;

        /// <summary>
        /// 设备内部温度源
        /// </summary>
        public const int TEMPSOURCEINREF = 300;

        /// <summary>
        /// 冰点仪温度源 - 没有
        /// </summary>
        public const int TEMPSOURCEOUTREF = 400;
        #endregion

        #region 类型实例
        /// <summary>
        /// The static constructor never assigns this, so it holds the default value: Id 0, which
        /// matches UNKNOWN, and a null ResxName.
        /// </summary>
        static ReferReadChannel _Unknown;

        private static ReferReadChannel _DTMChannel1;

        private static ReferReadChannel _DTMChannel2;

        /// <summary>
        /// 源通道， 有设备温度源
        /// </summary>
        private static ReferReadChannel _TempSourceInRef;

        /// <summary>
        /// 外部温度源
        /// </summary>
        private static ReferReadChannel _TempSourceOutRef;
        #endregion

        static ReferReadChannel() {

            _DTMChannel1 = new ReferReadChannel(DTMCHANNEL1, "Channel1");
            _DTMChannel2 = new ReferReadChannel(DTMCHANNEL2, "Channel2");
            _TempSourceInRef = new ReferReadChannel(TEMPSOURCEINREF, "TSInternalSensor");
            _TempSourceOutRef = new ReferReadChannel(TEMPSOURCEOUTREF, "TSExternalSensor");

        }

        private ReferReadChannel(int id, string resxName) {
            this.Id = id;
            this.ResxName = resxName;
        }

        #region Property:

        /// <summary>
        /// Settable, but the static properties hand out copies, so changing Id on one leaves the
        /// stored instance as it is.
        /// </summary>
        public int Id { get; set; }

        public string ResxName { get; set; }

        public static ReferReadChannel Unknown {
            get { return _Unknown; }
        }

        /// <summary>
        /// 主通道：设备的温度读数
        /// </summary>
        public static ReferReadChannel DTMChannel1 => _DTMChannel1;

        /// <summary>
        /// 绝大多数情况为备用通道，但是过程几乎没用，只有一些串级炉是这种温度读数方式
        /// </summary>
        public static ReferReadChannel DTMChannel2 => _DTMChannel2;

        /// <summary>
        /// 设备自带的内部温度源
        /// </summary>
        public static ReferReadChannel TempSourceInRef => _TempSourceInRef;

        /// <summary>
        /// 外部温度源，包括2种：
        /// 1，外部温度源（与设备本体没有交互，只是单独计算并以某种方式输出）；
        /// 2，淡然水冰点仪-计量槽，严格意义上讲，这玩意也是温度源（不参数阀换，并用于参加DTM数据采集）
        /// </summary>
        public static ReferReadChannel TempSourceOutRef => _TempSourceOutRef;

        #endregion

        /// <summary>
        /// Unknown is left out; a new list is built on each call, and Parse searches it.
        /// </summary>
        public static List<ReferReadChannel> GetTypeList() {
            return new List<ReferReadChannel> {
                _DTMChannel1,
                 _DTMChannel2,
                _TempSourceInRef,
                _TempSourceOutRef
            };
        }

        public static List<ReferReadChannel> GetDTMChannelList() {
            return new List<ReferReadChannel> {
                 _DTMChannel1,
                 _DTMChannel2
            };
        }

        public static List<ReferReadChannel> GetTemperatureRefList() {
            return new List<ReferReadChannel> {
                _TempSourceInRef,
                _TempSourceOutRef
            };
        }

        #region Method

        /// <summary>
        /// Returns ResxName, which is null for Unknown.
        /// </summary>
        public override string ToString() {
            return ResxName;
        }

        public static bool operator ==(ReferReadChannel p1, ReferReadChannel p2) {

            return (p1.Id == p2.Id);
        }

        public static bool operator !=(ReferReadChannel p1, ReferReadChannel p2) {

            return !(p1.Id == p2.Id);
        }


        /// <summary>
        /// Null or a value of another type makes the cast throw, and that is caught and returned as
        /// false.
        /// </summary>
        public override bool Equals(object obj) {
            try {
                var p1 = (ReferReadChannel)obj;

                return (this.Id == p1.Id);
            } catch { return false; }
        }

        /// <summary>
        /// 未知的读数通道
        /// </summary>
        /// <returns></returns>
        public bool IsUnknown() => (this.Id == ReferReadChannel.Unknown.Id);

        public override int GetHashCode() {
            return this.Id;
        }

        #endregion

        /// <summary>
        /// Unmatched ids, 0 included, return the default struct, which equals Unknown and reports
        /// IsUnknown true. Example: Parse(300) gives TempSourceInRef and Parse(500) gives the
        /// default value.
        /// </summary>
        public static ReferReadChannel Parse(int id) {

            var typeList = GetTypeList();
            return typeList.FirstOrDefault(t => t.Id == id);
        }
    }
}
