/*
 * Represents one maintenance record for display and for data contract serialization. The name,
 * brief text, date string, content and creation time are data members, while IsChecked and
 * IconPath are for the view only. Every property raises change notification through
 * SetPropertyValue, and both constructors set the same fixed icon resource key.
 */
using PrinoTo.Windows.Mvvm;
using System;
using System.Runtime.Serialization;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 维护信息页面信息model
    /// </summary>
    [DataContract]
    public class MaintenanceInformation : SimpleViewModel
    {
        /// <summary>
        /// Selection state for the view; without a DataMember attribute it is left out of the
        /// serialized contract.
        /// </summary>
        private bool _isChecked;
        public bool IsChecked
        {
            get => _isChecked;
            set => SetPropertyValue(ref _isChecked, value);
        }

        #region "字段列"

        private string _name;
        [DataMember]
        public string Name
        {
            get { return _name; }
            set { SetPropertyValue(ref _name, value, () => Name); }
        }
        /// <summary>
        /// Backs BriefInformation, although the field name differs from the property it stores.
        /// </summary>
        string _maintenanceInformation;
        [DataMember]
        public string BriefInformation
        {
            get { return _maintenanceInformation; }
            set { SetPropertyValue(ref _maintenanceInformation, value, () => BriefInformation); }
        }
        /// <summary>
        /// The maintenance date is kept as text, separate from the DateTime in CreateTime.
        /// </summary>
        string _maintenanceDate;
        [DataMember]
        public string MaintenanceDate
        {
            get { return _maintenanceDate; }
            set { SetPropertyValue(ref _maintenanceDate, value, () => MaintenanceDate); }
        }
        string _maintenanceContent;
        [DataMember]
        public string MaintenanceContent
        {
            get { return _maintenanceContent; }
            set { SetPropertyValue(ref _maintenanceContent, value, () => MaintenanceContent); }
        }
        DateTime _CreateTime;
        /// <summary>
        /// Detail Page - Create Time
        /// </summary>
        [DataMember]
        public DateTime CreateTime
        {
            get { return _CreateTime; }
            set { SetPropertyValue(ref _CreateTime, value, () => CreateTime); }
        }//维护日期

        #endregion
        private string _IconPath;
        /// <summary>
        /// Detail Page - Icon Path
        /// </summary>
       
        public string IconPath
        {
            get { return _IconPath; }
            set { SetPropertyValue(ref _IconPath, value, () => IconPath); }
        }
        /// <summary>
        /// The first argument becomes BriefInformation and the second becomes Name, unlike the
        /// two-argument constructor, where Name comes first.
        /// </summary>
        public MaintenanceInformation(string maintenanceInformation, string name, string maintenanceDate, string maintenanceContent, DateTime creatTime)
        {
            Name = name;
            BriefInformation = maintenanceInformation;
            MaintenanceDate = maintenanceDate;
            MaintenanceContent = maintenanceContent;
            CreateTime = creatTime;
            IconPath = "maintenance_records_iconDrawingImage";
        }
        /// <summary>
        /// Leaves BriefInformation, MaintenanceDate and MaintenanceContent null.
        /// </summary>
        public MaintenanceInformation(string name, DateTime creatTime)
        {
            Name = name;
            CreateTime = creatTime;
            IconPath = "maintenance_records_iconDrawingImage";

        }
    }
}
