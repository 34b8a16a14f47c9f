/*
 * One item of a device's measurement configuration, made up of measure type, unit and integer
 * resolution, each stored through the inherited SetPropertyValue.
 */
using PrinoTo.Configuration;
using Selbera.Domain;

namespace PrinoTo.Models
{
    /// <summary>
    /// 设备测量配置项
    /// </summary>
    public class MeasureConfigItem : Entity
    {
        private MeasureType _MeasureType;
        private Unit _Unit;
        private int _Resolution;

        /// <summary>
        /// 测量参数类型
        /// </summary>
        public MeasureType MeasureType
        {
            get => _MeasureType;
            set => SetPropertyValue(ref _MeasureType, value, () => MeasureType);
        }

        /// <summary>
        /// 测量参数单位
        /// </summary>
        public Unit Unit
        {
            get { return _Unit; }
            set { SetPropertyValue(ref _Unit, value, () => Unit); }
        }

        /// <summary>
        /// 分辨率
        /// </summary>
        public int Resolution
        {
            get { return _Resolution; }
            // No range check is made here. Resolution starts at 0, and any int, including a
            // negative one, is stored as given.
            set { SetPropertyValue(ref _Resolution, value, () => Resolution); }
        }

        public override string GetAttributes()
        {
            throw new System.NotImplementedException();
        }
    }


}
