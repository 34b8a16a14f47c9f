namespace ZALVOTRA.Common
{
    /// <summary>
    /// COM口信息。
    /// </summary>
    public class COMInfo
    {
        /// <summary>
        /// COM名称。
        /// </summary>
        public string PortName { get; set; }

        /// <summary>
        /// 通道名称。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 通道序列
        /// </summary>
        public int ChannelIndex { get; set; }

    }
}
