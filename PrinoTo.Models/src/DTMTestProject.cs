/*
 * Records the project type chosen for each of a DTM's two channels, as two bindable properties
 * stored through SetPropertyValue. It carries the same channel settings as DTMTestProjectData but
 * none of the readings.
 */
using System.Windows;
using Selbera.Log;
using PrinoTo.Windows.Mvvm;
using System.Linq.Expressions;

namespace PrinoTo.Models
{
    public class DTMTestProject : SimpleViewModel
    {
        /// <summary>
        /// Neither field is assigned here; each holds the default of DTMChannelProjectType until a
        /// caller sets it.
        /// </summary>
        DTMChannelProjectType _Channel1Project;
        DTMChannelProjectType _Channel2Project;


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
                SetPropertyValue(ref _Channel2Project, value, () => Channel2Project);
            }
        }
    }
}
