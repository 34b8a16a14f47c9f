using System.Runtime.CompilerServices;
using Nng;
using PrinoTo.Configuration;
using PrinoTo.MaterialDesignThemesBase;
using ZALVOTRA.Common;
using ZALVOTRA.MasterStyle;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// 声音: the system volume and the touch, prompt and over-range alarm tone switches. Each change
    /// is sent to the service, which saves it; a switch it refuses stays as it was.
    /// </summary>
    public class VoiceViewModel : WindowViewModelBase
    {
        private int _volume;
        /// <summary>
        /// 0 to 100; shows the volume the system took.
        /// </summary>
        public int Volume
        {
            get { return _volume; }
            set
            {
                var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.SetVolume, new NngVolume { SetVolume = value }).GetNngModel<NngVolume>();
                if (reply != null && reply.IsOK)
                {
                    _volume = reply.GetVolume;
                }
                OnPropertyChanged(nameof(Volume));
            }
        }

        public bool IsEnableButtonTone
        {
            get { return UserConfig.Instance.IsEnableButtonTone; }
            set { SetTone(MethodName.SetEnableTouchTone, value, enable => SoundHelper.IsEnableKeyTone = UserConfig.Instance.IsEnableButtonTone = enable); }
        }

        public bool IsEnablePromptTone
        {
            get { return UserConfig.Instance.IsEnablePromptTone; }
            set { SetTone(MethodName.SetEnablePromptTone, value, enable => SoundHelper.IsEnablePromptTone = UserConfig.Instance.IsEnablePromptTone = enable); }
        }

        public bool IsEnableOverRangeAlarmTone
        {
            get { return UserConfig.Instance.IsEnableOverRangeAlarmTone; }
            set { SetTone(MethodName.SetEnableOverRangeAlarmTone, value, enable => UserConfig.Instance.IsEnableOverRangeAlarmTone = enable); }
        }

        public VoiceViewModel()
        {
            var reply = NngClient.Entity.ReqSendAndyRecv(MethodName.GetVolume).GetNngModel<NngVolume>();
            if (reply != null && reply.IsOK)
            {
                _volume = reply.GetVolume;
            }
        }

        /// <summary>
        /// The switch takes the new state only when the service accepts it; the view is told either way.
        /// </summary>
        private void SetTone(MethodName name, bool enable, Action<bool> apply, [CallerMemberName] string propertyName = null)
        {
            var reply = NngClient.Entity.ReqSendAndyRecv(name, new NngSetToneToggle { Enable = enable }).GetNngModel<NngReplyMsg>();
            if (reply != null && reply.IsOK)
            {
                apply(enable);
            }
            OnPropertyChanged(propertyName);
        }
    }
}
