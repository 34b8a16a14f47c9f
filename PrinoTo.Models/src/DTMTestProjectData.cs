/*
 * Holds one reading from both DTM channels. For each channel it stores the project type, a test
 * value and an original value, plus the same pair for the cold end. The Channel2 members mirror
 * the Channel1 members one for one. Every setter passes the field by ref to SetPropertyValue from
 * the SimpleViewModel base, together with a lambda that refers to the property.
 */
using System.Windows;
using Selbera.Log;
using PrinoTo.Windows.Mvvm;
using System.Linq.Expressions;

namespace PrinoTo.Models
{
    public class DTMTestProjectData : SimpleViewModel
    {
        DTMChannelProjectType _Channel1Project;
        /// <summary>
        /// All four channel-1 readings are plain doubles that start at 0, with no flag marking
        /// whether they were filled in. A real reading of 0 and an unset one therefore look the
        /// same.
        /// </summary>
        double _Channel1TestValue;
        double _Channel1OriginValue;
        /// <summary>
        /// The cold-end pair sits next to the main pair, but nothing in this class combines the two
        /// pairs; each value is stored exactly as given.
        /// </summary>
        double _Channel1ColdTestValue;
        double _Channel1ColdOriginValue;






        /// <summary>
        /// This block mirrors the channel-1 block field for field. When a reading is added to one
        /// channel, add it to both so the two blocks stay symmetrical.
        /// </summary>
        DTMChannelProjectType _Channel2Project;
        double _Channel2TestValue;
        double _Channel2OriginValue;
        double _Channel2ColdTestValue;
        double _Channel2ColdOriginValue;














        /// <summary>
        /// 通道1的类型
        /// </summary>
        public DTMChannelProjectType Channel1Project
        {
            get
            {
                return _Channel1Project;
            }
            set
            {
                SetPropertyValue(ref _Channel1Project, value, () => Channel1Project);
            }
        }

        /// <summary>
        /// 通道1的测试值
        /// </summary>
        public double Channel1TestValue
        {
            get
            {
                return _Channel1TestValue;
            }
            set
            {
                // Setting a channel's test value leaves its original value and project type
                // untouched, because each property is stored on its own.
                SetPropertyValue(ref _Channel1TestValue, value, () => Channel1TestValue);
            }
        }





        /// <summary>
        /// 通道1的原始值
        /// </summary>
        public double Channel1OriginValue
        {
            get
            {
                return _Channel1OriginValue;
            }
            set
            {
                SetPropertyValue(ref _Channel1OriginValue, value, () => Channel1OriginValue);
            }
        }

        /// <summary>
        /// 通道1的冷端温度测试值
        /// </summary>
        public double Channel1ColdTestValue
        {
            get
            {
                return _Channel1ColdTestValue;
            }
            set
            {
                SetPropertyValue(ref _Channel1ColdTestValue, value, () => Channel1ColdTestValue);
            }
        }

        /// <summary>
        /// 通道1的冷端温度原始值
        /// </summary>
        public double Channel1ColdOriginValue
        {
            get
            {
                return _Channel1ColdOriginValue;
            }
            set
            {
                SetPropertyValue(ref _Channel1ColdOriginValue, value, () => Channel1ColdOriginValue);
            }
        }

        /// <summary>
        /// 通道2的类型
        /// </summary>
        public DTMChannelProjectType Channel2Project
        {
            get
            {
                return _Channel2Project;
            }
            set
            {
                // Changing channel 2's type does not reset or convert any channel-2 reading, so
                // stale values stay until they are overwritten.
                SetPropertyValue(ref _Channel2Project, value, () => Channel2Project);
            }
        }

        /// <summary>
        /// 通道2的测试值
        /// </summary>
        public double Channel2TestValue
        {
            get
            {
                return _Channel2TestValue;
            }
            set
            {
                SetPropertyValue(ref _Channel2TestValue, value, () => Channel2TestValue);
            }
        }

        /// <summary>
        /// 通道2的原始值
        /// </summary>
        public double Channel2OriginValue
        {
            get
            {
                return _Channel2OriginValue;
            }
            set
            {
                SetPropertyValue(ref _Channel2OriginValue, value, () => Channel2OriginValue);
            }
        }

        /// <summary>
        /// 通道2冷端的测试值
        /// </summary>
        public double Channel2ColdTestValue
        {
            get
            {
                return _Channel2ColdTestValue;
            }
            set
            {
                SetPropertyValue(ref _Channel2ColdTestValue, value, () => Channel2ColdTestValue);
            }
        }

        /// <summary>
        /// 通道2冷端的原始值
        /// </summary>
        public double Channel2ColdOriginValue
        {
            get
            {
                return _Channel2ColdOriginValue;
            }
            set
            {
                SetPropertyValue(ref _Channel2ColdOriginValue, value, () => Channel2ColdOriginValue);
            }
        }
    }
}
