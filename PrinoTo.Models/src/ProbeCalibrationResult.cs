/*
 * Record of one probe calibration result. It stores where the result came from (calibration,
 * device, channel, probe), the raw data, dates, operator, type and parameters, and who applied it
 * and when. The constructor fixes the type and derives HasValidity from it. The RawData setter is
 * the only writer of HasRawData. Equals and GetHashCode both use the same subset of fields and
 * leave out CalibrationID, IsEnabled, HasRawData, HasValidity, AppliedUser and AppliedTime. Equal
 * results therefore hash alike, as long as CalibrationParameter and KVCalibrationData keep their
 * own Equals and GetHashCode consistent.
 */
using System;

namespace PrinoTo.Models
{
    public class ProbeCalibrationResult : Entity 
    {
        private string _CalibrationID;
        private string _CalibrationSN;
        private bool _IsEnabled;
        private string _CalibrationDeviceSN;
        private int _CalibrationChannelIndex;
        private string _ProbeSN;

        private KVCalibrationData _RawData;
        private DateTime? _CalibrationDate;
        private DateTime? _ExpiryDate;
        private string _Operator;

        private bool _HasRawData = false;
        private ProbeCalibrationType _CalibrationType;
        private bool _HasValidity;
        /// <summary>
        /// Starts as a NoneCalibrationParameter rather than null, so a new result already holds a
        /// parameter object.
        /// </summary>
        private CalibrationParameter _CalibrationParameter = new NoneCalibrationParameter();
        private string _AppliedUser;
        private DateTime _AppliedTime;

        public ProbeCalibrationResult(ProbeCalibrationType caltype)
        {
            this._CalibrationType = caltype;
            // UserCalibration and ValueCorrcetion set HasValidity to true, and every other type
            // leaves it false. The constructor writes the fields directly rather than through the
            // property setters.
            switch (caltype)
            {
                case ProbeCalibrationType.UserCalibration:
                    this._HasValidity = true;
                    break;
                case ProbeCalibrationType.ValueCorrcetion:
                    this._HasValidity = true;
                    break;
            }

        }
        /// <summary>
        /// Unique identification when synchronized to database
        /// </summary>
        public string CalibrationID
        {
            get => _CalibrationID;
            set => this.SetPropertyValue(ref _CalibrationID, value, () => this.CalibrationID);
        }
        public string CalibrationSN
        {
            get => _CalibrationSN;
            set => this.SetPropertyValue(ref _CalibrationSN, value, () => CalibrationSN);
        }
        public bool IsEnabled
        {
            get => _IsEnabled;
            set => this.SetPropertyValue(ref _IsEnabled, value, () => this.IsEnabled);
        }
        public string CalibrationDeviceSN
        {
            get => _CalibrationDeviceSN;
            set => this.SetPropertyValue(ref _CalibrationDeviceSN, value, () => CalibrationDeviceSN);
        }
        public int CalibrationChannelIndex
        {
            get => _CalibrationChannelIndex;
            set => this.SetPropertyValue(ref _CalibrationChannelIndex, value, () => this.CalibrationChannelIndex);
        }
        public string ProbeSN
        {
            get => _ProbeSN;
            set => this.SetPropertyValue(ref _ProbeSN, value, () => ProbeSN);
        }

        public KVCalibrationData RawData
        {
            get => _RawData;
            set
            {
                // After storing the value, the flag is set from whether it is non-null, so
                // assigning null clears HasRawData.
                this.SetPropertyValue(ref _RawData, value, () => this.RawData);
                if(value==null)
                    this.HasRawData = false;
                else
                    this.HasRawData = true;


            }
        }
        public bool  HasRawData
        {
            get => _HasRawData;
            // The setter is private, so RawData's setter is the only place the flag changes and it
            // stays equal to RawData != null.
            private set => this.SetPropertyValue(ref _HasRawData, value, () => this.HasRawData);
        }
        
        public DateTime? CalibrationDate
        {
            get => _CalibrationDate;
            set => this.SetPropertyValue(ref _CalibrationDate, value, () => this.CalibrationDate);
        }
        public DateTime? ExpiryDate
        {
            get => _ExpiryDate; 
            set => this.SetPropertyValue(ref _ExpiryDate, value, () => this.ExpiryDate);
        }
        public string Operator
        {
            get => _Operator;
            set => this.SetPropertyValue(ref _Operator, value, () => this.Operator);
        }

        public ProbeCalibrationType  CalibrationType
        {
            get => _CalibrationType;
            set => this.SetPropertyValue(ref _CalibrationType, value, () => CalibrationType);
        }

        public bool HasValidity
        {
            get => _HasValidity;
            set => this.SetPropertyValue(ref _HasValidity, value, () => this.HasValidity);
        }

        public CalibrationParameter CalibrationParameter
        {
            get => _CalibrationParameter;
            set => this.SetPropertyValue(ref _CalibrationParameter, value, () => this.CalibrationParameter);
        }

        public string AppliedUser
        {
            get => _AppliedUser;
            set => this.SetPropertyValue(ref _AppliedUser, value, () => this.AppliedUser);
        }

        public DateTime AppliedTime
        {
            get => _AppliedTime;
            set => this.SetPropertyValue(ref _AppliedTime, value, () => this.AppliedTime);
        }

        /// <summary>
        /// Two results are equal when the fields used by GetHashCode match. Anything that is not a
        /// ProbeCalibrationResult, including null, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is ProbeCalibrationResult))
                return false;

            ProbeCalibrationResult other = (ProbeCalibrationResult)obj;
            // Strings and nullable dates use ==, so two nulls match and a null never matches a set
            // value. CalibrationParameter and RawData go through object.Equals, which treats two
            // nulls as equal and otherwise defers to their own Equals.
            return other.CalibrationSN == this.CalibrationSN
                   && other.CalibrationDeviceSN == this.CalibrationDeviceSN
                   && other.ProbeSN == this.ProbeSN
                   && other.CalibrationChannelIndex == this.CalibrationChannelIndex
                   && other.CalibrationType == this.CalibrationType
                   && other.CalibrationDate == this.CalibrationDate
                   && other.ExpiryDate == this.ExpiryDate
                   && other.Operator == this.Operator
                   && object.Equals(other.CalibrationParameter, this.CalibrationParameter)
                   && object.Equals(other.RawData, this.RawData);
        }

        public override int GetHashCode()
        {
            // A null parameter or null raw data contributes an empty string, in line with Equals
            // treating two nulls as equal.
            string paramHashCode = this.CalibrationParameter == null ? string.Empty : this.CalibrationParameter.GetHashCode().ToString();
            string rowdataHashCode= this.RawData == null ? string.Empty : this.RawData.GetHashCode().ToString();
            // All the parts are concatenated into one string and hashed. For example, SN "C1",
            // device "D1", probe "P1" and channel 2 start the string as "C1D1P12", followed by the
            // type's text. Null strings and null dates add nothing to it.
            return (this.CalibrationSN + this.CalibrationDeviceSN + this.ProbeSN 
                   + this.CalibrationChannelIndex.ToString() + this.CalibrationType.ToString()
                   + this.CalibrationDate.ToString() + this.ExpiryDate.ToString()  + this.Operator
                   + paramHashCode + rowdataHashCode).GetHashCode();
        }

    }
}
