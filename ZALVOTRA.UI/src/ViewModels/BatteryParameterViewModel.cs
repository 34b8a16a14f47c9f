/*
 * Mirrors battery readings from a shared entity into bindable string properties for a view. The
 * constructor subscribes to the static entity's OnBatteryInfoUpdated event, and each time that
 * event fires the handler copies six values from NngBatteryEntity into the properties. Each setter
 * goes through SetPropertyValue, so bound controls pick up the new text. No value is read before
 * the first event fires, so every property stays null until then.
 */
using ZALVOTRA.MasterStyle;
using PrinoTo.NngComm;
using ZALVOTRA.NngComm.CommMsg;
using static NngInteractiveFramework.NngModelDefine;
using PrinoTo.Framework.MVVM;
using System.Windows;
using PrinoTo.NngComm.DTOs;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using System.Runtime;
using PrinoTo.Configuration;
using System.Diagnostics;
using Newtonsoft.Json;
using System.Windows.Threading;
using Process = System.Diagnostics.Process;
using System.Reflection.Emit;


namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("BatteryParameterViewModel")]
    public class BatteryParameterViewModel : WindowViewModelBase
    {
        private string _batteryRemainingCapacity;

        public string BatteryRemainingCapacity
        {
            get { return _batteryRemainingCapacity; }
            set { SetPropertyValue(ref _batteryRemainingCapacity, value); }
        }

        private string _batteryFullCapacity;

        public string BatteryFullCapacity
        {
            get { return _batteryFullCapacity; }
            set { SetPropertyValue(ref _batteryFullCapacity, value); }
        }

        private string _batteryCycleCount;

        public string BatteryCycleCount
        {
            get { return _batteryCycleCount; }
            set { SetPropertyValue(ref _batteryCycleCount, value); }
        }

        private string _batteryChargeCurrentAndCurrent;

        public string BatteryChargeCurrentAndCurrent
        {
            get { return _batteryChargeCurrentAndCurrent; }
            set { SetPropertyValue(ref _batteryChargeCurrentAndCurrent, value); }
        }

        private string _batteryTemperature;

        public string BatteryTemperature
        {
            get { return _batteryTemperature; }
            set { SetPropertyValue(ref _batteryTemperature, value); }
        }

        private string _batteryVoltage;

        public string BatteryVoltage
        {
            get { return _batteryVoltage; }
            set { SetPropertyValue(ref _batteryVoltage, value); }
        }

        public BatteryParameterViewModel()
        {
            // Subscribing here is the only way the properties get filled; a view opened before any
            // battery update shows empty fields until the event fires.
            NngInteractiveFramework.NngModelDefine.Entity.OnBatteryInfoUpdated += OnBatteryInfoUpdated;
        }

        /// <summary>
        /// Reads all six values from the same NngBatteryEntity on each event, so one update
        /// refreshes every displayed field together.
        /// </summary>
        private void OnBatteryInfoUpdated()
        {
            BatteryRemainingCapacity = NngInteractiveFramework.NngModelDefine.Entity.NngBatteryEntity.RemainingCapacityText;
            BatteryFullCapacity = NngInteractiveFramework.NngModelDefine.Entity.NngBatteryEntity.FullCapacityText;
            BatteryTemperature = NngInteractiveFramework.NngModelDefine.Entity.NngBatteryEntity.TemperatureText;
            // The entity's CurrentText is the only source for the combined charge-current
            // property; there is no separate charge value.
            BatteryChargeCurrentAndCurrent = NngInteractiveFramework.NngModelDefine.Entity.NngBatteryEntity.CurrentText;
            BatteryVoltage = NngInteractiveFramework.NngModelDefine.Entity.NngBatteryEntity.VoltageText;
            // CycleCount is the only value that is not already text, so it is converted here; for
            // example a count of 312 shows as "312".
            BatteryCycleCount = NngInteractiveFramework.NngModelDefine.Entity.NngBatteryEntity.CycleCount.ToString();
        }
    }



}
