/*
 * Records one download of a probe calibration result: the result itself, who downloaded it and
 * when, its source and an info-type string, each set through SetPropertyValue. GetAttributes
 * condenses the record into a JSON summary, and CalibrationDownloadRecordVM derives from it
 * without adding members.
 */
using PrinoTo.Configuration;
using PrinoTo.Utils;
using System;

namespace PrinoTo.Models
{
    /// <summary>
    /// 校准结果下载记录
    /// </summary>
    public class CalibrationDownloadRecordVM : CalibrationDownloadRecord
    {

    }
    public class CalibrationDownloadRecord : Entity
    {
        private ProbeCalibrationResult _CalibrationResult;

        public ProbeCalibrationResult CalibrationResult
        {
            get { return _CalibrationResult; }
            set { SetPropertyValue(ref _CalibrationResult, value, () => CalibrationResult); }
        }
        private string _DownloadOperator;

        public string DownloadOperator
        {
            get { return _DownloadOperator; }
            set { SetPropertyValue(ref _DownloadOperator, value, () => DownloadOperator); }
        }
        private DateTime _DownloadTime;

        /// <summary>
        /// Nothing in this class assigns it, so it holds the default DateTime value until set.
        /// </summary>
        public DateTime DownloadTime
        {
            get { return _DownloadTime; }
            set { SetPropertyValue(ref _DownloadTime, value, () => DownloadTime); }
        }

        private CalibrationResultSource _ResultSource;

        public CalibrationResultSource ResultSource
        {
            get { return _ResultSource; }
            set { SetPropertyValue(ref _ResultSource, value, () => ResultSource); }
        }
        private string _DownloadInfoType;

        public string DownloadInfoType
        {
            get { return _DownloadInfoType; }
            set { SetPropertyValue(ref _DownloadInfoType, value, () => DownloadInfoType); }
        }
        public override string GetAttributes()
        {
            // Serializes an anonymous object whose members are ProbeSN, ResultSource (the source's
            // Name) and DownloadInfoType; CalibrationResult must be set beforehand, since ProbeSN
            // is read from it.
            return JsonSerializerHelper.SerializeToString(
                new
                {
                    CalibrationResult.ProbeSN,
                    ResultSource = ResultSource.Name,
                    DownloadInfoType
                });
        }
    }
}
