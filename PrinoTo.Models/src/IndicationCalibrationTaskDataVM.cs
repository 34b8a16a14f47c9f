/*
 * Extends the indication task data with two change-notifying values, a flag for whether the data
 * came from a task and the creator's user name, both set through the same SetPropertyValue pattern
 * as the base properties.
 */
using PrinoTo.Configuration;
using PrinoTo.MetrologyBase.Temperatures;
using PrinoTo.Utils;
using Newtonsoft.Json;
using Selbera.Log;
using PrinoTo.Util;

namespace PrinoTo.Models
{
    public class IndicationCalibrationTaskDataVM : IndicationCalibrationTaskData
    {
        private bool _IsFromTask;
        public bool IsFromTask
        {
            get => _IsFromTask;
            set => SetPropertyValue(ref _IsFromTask, value, () => IsFromTask);
        }

        private string _CreateUserName;
        public string CreateUserName
        {
            get => _CreateUserName;
            set => SetPropertyValue(ref _CreateUserName, value, () => CreateUserName);
        }
    }
}
