/*
 * Holds per-group calibration progress as bindable models. Each CalibrationProgressInfo carries a
 * group number and a list of set-point entries. Each entry stores its state as an integer ID,
 * which SetPointState turns back into a CalibrationTaskSetPointState on every read.
 */
using System.Collections.Generic;
using PrinoTo.Windows.Mvvm;

namespace PrinoTo.Models
{
    public class CalibrationProgressInfo : SimpleViewModel
    {
        #region comma
        private int _GroupNum;
        private List<CalibrationProgressSetPointState>  _SetPointStateList;

        public int GroupNum
        {
            get => _GroupNum;
            set => this.SetPropertyValue(ref _GroupNum, value, () => this.GroupNum);
        }

        public List<CalibrationProgressSetPointState> SetPointStateList
        {
            get => _SetPointStateList;
            set => this.SetPropertyValue(ref _SetPointStateList, value, () => this.SetPointStateList);
        }

        #endregion

        
    }

    public class CalibrationProgressSetPointState : SimpleViewModel
    {
        #region comma
        private string _SetPointID;
        private int _SetPointStateID;



        public string SetPointID
        {
            get => _SetPointID;
            set => this.SetPropertyValue(ref _SetPointID, value, () => this.SetPointID);
        }

        public int SetPointStateID
        {
            get => _SetPointStateID;
            set => this.SetPropertyValue(ref _SetPointStateID, value, () => this.SetPointStateID);
        }

        [Newtonsoft.Json.JsonIgnore]
        public CalibrationTaskSetPointState SetPointState
        {
            // Parse looks the ID up among the six known states. An ID that matches none gives the
            // default struct, whose Id is 0. JsonIgnore keeps this out of JSON, so only
            // SetPointStateID is stored.
            get => CalibrationTaskSetPointState.Parse(SetPointStateID);
        }
        #endregion

       
    }

}
