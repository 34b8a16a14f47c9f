/*
 * Holds the bindable state of one channel card. Identity and type flags are plain properties set
 * when the card is built, while live readings and display states go through SetPropertyValue so
 * bound views are told of changes. The setting groups (stability, filtering, tare, head-height
 * correction) are created with each card, so every card starts with its own non-null instances.
 */
using System.Collections.ObjectModel;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.ViewModels;

namespace ZALVOTRA.Models
{
    /// <summary>
    /// One channel card of the main screen, built from live data (NngLiveData) and updated by it.
    /// ModuleId is 1 to 5 for CH1 to CH5 and 99 for the virtual channel; Id is the module's own Id.
    /// </summary>
    public class ModuleInfo : SimpleViewModel
    {
        /// <summary>
        /// These identity properties and the two flags below raise no change notification, so they
        /// should be set before the card is bound; a later change does not reach the view.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// The sort key of the card list; SystemSettingsHelper gives 0 to a name it cannot parse
        /// and 99 to the virtual channel.
        /// </summary>
        public int ModuleId { get; set; }
        public string ChannelName { get; set; }
        public string PortName { get; set; }
        public MeasureMark MeasureMark { get; set; }
        /// <summary>
        /// Set from MeasureType when the card is built; it does not follow later changes of
        /// MeasureType.
        /// </summary>
        public bool IsPModule { get; set; }
        public bool IsVirtualModule { get; set; }

        /// <summary>
        /// The module's channel as the service sends it with NngModuleInfo, for setting requests.
        /// </summary>
        public ModuleChannel Channel { get; set; }

        private LiveDataChannelInfo _channelInfo;
        /// <summary>
        /// Views see a change only when a different object is assigned here; edits inside the
        /// current object are not announced by this card.
        /// </summary>
        public LiveDataChannelInfo ChannelInfo
        {
            get { return _channelInfo; }
            set { SetPropertyValue(ref _channelInfo, value); }
        }

        private ModuleType _measureType;
        public ModuleType MeasureType
        {
            get { return _measureType; }
            set { SetPropertyValue(ref _measureType, value); }
        }

        private string _measureValue;
        public string MeasureValue
        {
            get { return _measureValue; }
            set { SetPropertyValue(ref _measureValue, value); }
        }

        /// <summary>
        /// A plain double without notification, unlike MeasureValue, so a view showing it is not
        /// refreshed when only this value changes.
        /// </summary>
        public double FilterValue { get; set; }

        private string _measureUnit;
        public string MeasureUnit
        {
            get { return _measureUnit; }
            set { SetPropertyValue(ref _measureUnit, value); }
        }

        private int _unitId;
        public int UnitId
        {
            get { return _unitId; }
            set { SetPropertyValue(ref _unitId, value); }
        }

        private string _measureLimit;
        public string MeasureLimit
        {
            get { return _measureLimit; }
            set { SetPropertyValue(ref _measureLimit, value); }
        }

        private NngPressureType _pressureType;
        public NngPressureType PressureType
        {
            get { return _pressureType; }
            set { SetPropertyValue(ref _pressureType, value); }
        }

        private string _pressureTypeText;
        public string PressureTypeText
        {
            get { return _pressureTypeText; }
            set { SetPropertyValue(ref _pressureTypeText, value); }
        }

        private bool _isOpenPressureTypeDisplay;
        public bool IsOpenPressureTypeDisplay
        {
            get { return _isOpenPressureTypeDisplay; }
            set { SetPropertyValue(ref _isOpenPressureTypeDisplay, value); }
        }

        private bool _enableZero;
        public bool EnableZero
        {
            get { return _enableZero; }
            set { SetPropertyValue(ref _enableZero, value); }
        }

        private bool _enableSetPType;
        public bool EnableSetPType
        {
            get { return _enableSetPType; }
            set { SetPropertyValue(ref _enableSetPType, value); }
        }

        private bool _asSystemATM;
        public bool AsSystemATM
        {
            get { return _asSystemATM; }
            set { SetPropertyValue(ref _asSystemATM, value); }
        }

        private bool _isAutoRange;
        public bool IsAutoRange
        {
            get { return _isAutoRange; }
            set { SetPropertyValue(ref _isAutoRange, value); }
        }

        private string _measureValueColor;
        public string MeasureValueColor
        {
            get { return _measureValueColor; }
            set { SetPropertyValue(ref _measureValueColor, value); }
        }

        private ObservableCollection<ExtendInfo> _extendInfoList;
        /// <summary>
        /// Assigning a new collection notifies through this setter, while adding or removing items
        /// notifies through the ObservableCollection itself; it stays null until something assigns
        /// it.
        /// </summary>
        public ObservableCollection<ExtendInfo> ExtendInfoList
        {
            get { return _extendInfoList; }
            set { SetPropertyValue(ref _extendInfoList, value); }
        }

        private bool _isShowExtendInfos;
        public bool IsShowExtendInfos
        {
            get { return _isShowExtendInfos; }
            set { SetPropertyValue(ref _isShowExtendInfos, value); }
        }

        /// <summary>
        /// 分辨率 (digits) and 测量速率 as text; setting requests parse them back to numbers.
        /// </summary>
        public string CurrentResolving { get; set; }
        public string Rate { get; set; }

        /// <summary>
        /// Each card gets fresh group objects here, so editing one card's settings never touches
        /// another's; the setters are plain, so replacing a whole group is not announced to views.
        /// </summary>
        public StabilityJudgment StabilityJudgment { get; set; } = new StabilityJudgment();
        public Filtering Filtering { get; set; } = new Filtering();
        public Tare Tare { get; set; } = new Tare();
        public HeadHeightCorrection HeadHeightCorrection { get; set; } = new HeadHeightCorrection();
    }
}
