/*
 * Represents a humidity/temperature module whose single channel holds one humidity and one
 * temperature functional item. Typed properties for commands, communication parameters and feature
 * each mirror their value into the matching base-class member; the constructor seeds them with
 * Empty placeholders. Module-status, over-range and stable-state events are turned into Sounds
 * prompts. Initialize runs a small step machine that obtains the feature and command set, reads
 * the serial number and installs fixed ranges. It then derives the Id and starts the channel's
 * process managers, while UnInitialize puts the placeholders back.
 */
using System;
using Obdalio.Core;
using Obdalio.Business.HT;
using Obdalio.Business.Humidity;
using Obdalio.Business.Temperature;
using Obdalio.Business.THModule.Commands;

namespace Obdalio.Business.THModule
{
    public class HTModule : BaseModule, IDisposable
    {
        private const string IDPrefix = "HTM@";
        public HTChannel Channel { get; protected set; }
        private HTModuleCommands _HTMCommands;
        public HTModuleCommands HTMCommands
        {
            get => _HTMCommands;
            protected set
            {
                _HTMCommands = value;
                Commands = value;
            }
        }

        private HTModuleFeature _Feature;
        public HTModuleFeature Feature
        {
            get => _Feature;
            // The setter reads SWVersion from the new value, so a null feature throws here;
            // HTModuleFeature.Empty is what clears it.
            protected set
            {
                _Feature = value;
                SWVersion = _Feature.SWVersion;
            }
        }
        private HTMCommParams _HTMCommParams;
        public HTMCommParams HTMCommParams
        {
            get => _HTMCommParams;
            protected set
            {
                _HTMCommParams = value; 
                CommParams = value;
            }
        }
        /// <summary>
        /// True only when the dispatcher is an asynchronous ASCII dispatcher; any other dispatcher
        /// type gives false.
        /// </summary>
        public bool IsBurst => (HTMCommParams.Dispatcher is Protocols.Ascii.AsyncAsciiDispatcher);
        public HTMLiveData LiveData { get; set; }
        public HTModule(string name) : base(name, string.Empty, string.Empty, ModuleCategory.THModule, false)
        {
            // This is a temporary unique Id; Initialize replaces it with one built from the serial
            // number or a hash.
            Id = $"{IDPrefix}{Guid.NewGuid()}";
            Channel = new HTChannel(Guid.Empty, ChannelType.Mechanical, "HTChannel", this);
            Channels = new[] { Channel };
            // Both items start with empty ranges; step 20 of Initialize supplies the real ones
            // through SetInnerRange.
            Channel.SetFunctionalItems(
                new IFunctionalItem[]
                {
                    new HumidityFunctionalItem(Channel, TRange.Empty),
                    new TemperatureFunctionalItem(Channel, TTemperatureRange.Empty)
                }, 0
            );
            // The placeholders keep these properties and their base counterparts non-null, and
            // make Initialize treat the feature and commands as missing until SetFeature and
            // SetCommParams supply them.
            HTMCommands = HTModuleCommands.Empty;
            HTMCommParams = HTMCommParams.Empty;
            Feature = HTModuleFeature.Empty;

            OnMoudleStatusChanged += HTModule_OnMoudleStatusChanged;
            Channel.OnOverRangeStatusChanged += Channel_OnOverRangeStatusChanged;
            Channel.OnStableStatusChanged += Channel_OnStableStatusChanged;
            // Only items deriving from BaseFunctionalItem expose the stable event; channel-level
            // and item-level stable changes drive the same prompts.
            foreach (var funcItem in Channel.FunctionalItems)
            {
                if (funcItem is BaseFunctionalItem xFuncItem)
                {
                    xFuncItem.OnStableStatusChanged += FunctionIitem_OnStableStatusChanged;
                }
            }
        }

        private void Channel_OnOverRangeStatusChanged(BaseChannel ch, bool isOverRange)
        {
            if (isOverRange) Sounds?.StartOverRangeAlarmFunc();
            else Sounds?.StopOverRangeAlarmFunc();
        }

        private void HTModule_OnMoudleStatusChanged(object sender, ModuleStatus status)
        {
            // Tests IsOnline rather than the passed status; statuses other than online and Offline
            // produce no prompt.
            if (IsOnline) Sounds?.OnlinePromptFunc();
            else if (status == ModuleStatus.Offline) Sounds?.OfflinePromptFunc();
        }
        private void Channel_OnStableStatusChanged(BaseChannel ch, bool stabled)
        {
            if (stabled) Sounds?.StartMeasurementStabledPromptFunc();
            else Sounds?.StopMeasurementStabledPromptFunc();
        }

        private void FunctionIitem_OnStableStatusChanged(BaseFunctionalItem funcItem, bool stabled)
        {
            if (stabled)  Sounds?.StartMeasurementStabledPromptFunc();
            else Sounds?.StopMeasurementStabledPromptFunc();
        }

        public void SetFeature(HTModuleFeature feature)
        {
            Feature = feature;
        }
        public void SetCommParams(HTMCommParams commParams)
        {
            HTMCommParams = commParams;
        }

        /// <summary>
        /// Steps: 0 (the default branch) establishes the feature and commands, 10 reads the serial
        /// number, and 20 sets the ranges and jumps to completedStep. A step that does not advance
        /// is retried, and the fourth attempt at the same step returns false. Example: if the
        /// firmware read always fails, step stays 0 and retryCounter is checked at 0, 1, 2, 3, so
        /// the fourth failure returns false.
        /// </summary>
        public override bool Initialize()
        {
            const int completedStep = int.MaxValue;
            int step = 0;
            int lastStep = step;
            int retryCounter = 0;
            while (true)
            {
                switch (step)
                {
                    case 10:
                        {
                            if(HTMCommands.GetSerialNumber(out string serialNumber))
                            {
                                SN = serialNumber;
                                step = 20;
                            }
                        }
                        break;
                    case 20:
                        {
                            // The fixed ranges run from 0 to 100 %RH for humidity and from -50 to
                            // 100 °C for temperature.
                            var humidityRangeOption = new TRangeOption(3, 5);
                            var humidityRange = new TRange("HumidityRange", HumidityUnit.RH, 0, 100, 4, 1, new TTextualAccuracy("±0.8 %RH"), humidityRangeOption);
                            var temperatureRangeOption = new TTemperatureRangeOption(3, 5);
                            var temperatureRange = new TTemperatureRange("TemperatureRange", TemperatureUnit.C, -50, 100, 4, 1, new TTextualAccuracy("±0.1 °C"), temperatureRangeOption);
                            Channel.SetInnerRange(humidityRange, temperatureRange);
                            step = completedStep;
                        }
                        break;
                    default:
                        {
                            bool updateModuleCommands = false;
                            // With no feature, the firmware version is read over the comm params
                            // to build the feature and pick a matching command set. With a feature
                            // but no commands, only the command set is built, and existing
                            // commands go straight to step 10. Empty comm params change nothing,
                            // so the step is retried.
                            if(HTModuleFeature.IsNullOrEmpty(Feature))
                            {
                                if(!HTMCommParams.IsNullOrEmpty(HTMCommParams) && HTModuleCommands.GetFirmwareVersion(HTMCommParams, out string revisionCode))
                                {
                                    SWVersion = new XVersion(revisionCode);
                                    Feature = new HTModuleFeature(SWVersion);
                                    HTMCommands = HTModuleCommandsFactory.GetCommands(Feature, HTMCommParams);
                                    updateModuleCommands = true;
                                }
                            }
                            else
                            {
                                if(HTModuleCommands.IsNullOrEmpty(HTMCommands))
                                {
                                    if(!HTMCommParams.IsNullOrEmpty(HTMCommParams))
                                    {
                                        HTMCommands = HTModuleCommandsFactory.GetCommands(Feature, HTMCommParams);
                                        updateModuleCommands = true;
                                    }
                                }
                                else
                                {
                                    updateModuleCommands = true;
                                }
                            }
                            if(updateModuleCommands)
                            {
                                step = 10;
                            }
                        }
                        break;
                }
                // This is checked before the retry bookkeeping; without it, completedStep would
                // fall into the default branch on the next pass.
                if (step == completedStep)
                    break;
                if (lastStep == step)
                {
                    if (retryCounter++ > 2) return false;
                }
                else
                {
                    retryCounter = 0;
                    lastStep = step;
                }
            }
            // A serial-number Id stays the same across sessions. Without a serial number, the Id
            // is the SHA-1 of the client name followed by each item's range text and accuracy,
            // joined by colons, written as 40 uppercase hex characters. The same port and ranges
            // therefore give the same Id.
            if (!string.IsNullOrEmpty(SN))
                Id = IDPrefix + SN;
            else
            {
                var keydata = new System.Text.StringBuilder();
                keydata.Append(HTMCommParams.Dispatcher.Client?.Name);
                foreach (var funcItem in Channel.FunctionalItems)
                {
                    keydata.Append(':');
                    keydata.Append(funcItem.Range.RangeText);
                    keydata.Append(':');
                    keydata.Append(funcItem.Range.Accuracy.ToString());
                }
                var sha1 = System.Security.Cryptography.SHA1.Create();
                var id = Convert.ToHexString(sha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(keydata.ToString())));
                Id = IDPrefix + id;
            }
            HTMCommands.GetMFRDate(out string manufDate);
            Channel.InitializeProcessVariableManager();
            Channel.InitializeProcessFunctionManager();
            return true;
        }

        /// <summary>
        /// Comm params are reset too, so SetCommParams must be called again before a later
        /// Initialize can get past step 0.
        /// </summary>
        public override bool UnInitialize()
        {
            Feature = HTModuleFeature.Empty;
            HTMCommands = HTModuleCommands.Empty;
            HTMCommParams = HTMCommParams.Empty;
            return true;
        }

        #region IDisposable Support
        private bool disposedValue = false; // 要检测冗余调用

        /// <summary>
        /// Nothing is released here; disposedValue only marks the object as disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }
                disposedValue = true;
            }
        }
        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
