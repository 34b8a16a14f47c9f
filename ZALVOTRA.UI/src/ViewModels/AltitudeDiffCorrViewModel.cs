/*
 * Lets the user edit one module's head-height correction (altitude difference, medium density,
 * gravity, temperature and unit system) and shows the correction value the backend computes for
 * it. The constructor takes a DeepClone of the module's HeadHeightCorrection, parses its
 * unit-suffixed strings into three cached numbers and labels the density. It then fetches a first
 * result. Each command toggles a flag or edits one field through a keyboard dialog, keeping the
 * cached number and the display string in step. Every command then calls
 * UpdateHeadHeightCorrection, which re-parses the strings and sends them, with the module's
 * pressure, as a request. Save closes the window with a true result.
 */
using PrinoTo.Configuration;
using PrinoTo.Core;
using PrinoTo.Framework;
using PrinoTo.Framework.MVVM;
using PrinoTo.Utils;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using static Nng.NngClient;
using ZALVOTRA.Common;
using ZALVOTRA.Helper;
using ZALVOTRA.Models;
using ZALVOTRA.NngComm;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModelDefine;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.Views;
using System;
using System.Windows;

namespace ZALVOTRA.ViewModels
{
    public class AltitudeDiffCorrViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// Numeric copies of height, density and gravity in the current unit system.
        /// EditSystemOfUnit converts these rather than the rounded display text, so each conversion
        /// in a metric-imperial-metric switch starts from the unrounded value.
        /// </summary>
        double _HeadHeight = 0;
        double _Density = 0;
        double _Gravity = 0;

        /// <summary>
        /// Assigned in the constructor before the first UpdateHeadHeightCorrection, which reads its
        /// FilterValue and UnitId as the pressure sent with every request.
        /// </summary>
        ModuleInfo moduleInfo { get; set; }

        /// <summary>
        /// Bound state whose strings carry a unit suffix; the parsing below expects exactly
        /// 'cm'/'in', 'kg/m³'/'lb/ft³' and 'm/s²'/'ft/s²'.
        /// </summary>
        HeadHeightCorrection _HeadHeightCorrection = new HeadHeightCorrection();
        public HeadHeightCorrection HeadHeightCorrection
        {
            get { return _HeadHeightCorrection; }
            set { SetPropertyValue(ref _HeadHeightCorrection, value, () => HeadHeightCorrection); }
        }

        /// <summary>
        /// Text returned by the backend for the current inputs; it keeps its last value when a
        /// reply has no string.
        /// </summary>
        string _AltitudeDiffCorrValue = string.Empty;
        public string AltitudeDiffCorrValue
        {
            get
            {
                return _AltitudeDiffCorrValue;
            }
            set
            {
                SetPropertyValue(ref _AltitudeDiffCorrValue, value, () => AltitudeDiffCorrValue);
            }
        }

        public IDelegateCommand ChangeEnableCommand { get; set; }
        /// <summary>
        /// Takes the target unit system as a string parameter that names a SystemOfUnit member.
        /// </summary>
        public DelegateCommand<string> EditSystemOfUnitCommand { get; set; }
        public IDelegateCommand EditAltitudeDiffenceCommand { get; set; }
        public IDelegateCommand EditGravitationalAccelerationCommand { get; set; }
        public IDelegateCommand EditTemperatureCommand { get; set; }
        public IDelegateCommand EditMediumDensityCommand { get; set; }

        public AltitudeDiffCorrViewModel(ModuleInfo ModuleInfo)
        {
            // The clone is cast back to HeadHeightCorrection, so DeepClone must return that
            // runtime type.
            var headHeightCorrectionT = (HeadHeightCorrection)ModuleInfo.HeadHeightCorrection.DeepClone();
            ChangeEnableCommand = new DelegateCommand(ChangeEnable);
            EditSystemOfUnitCommand = new DelegateCommand<string>(EditSystemOfUnit);
            EditAltitudeDiffenceCommand = new DelegateCommand(EditAltitudeDiffence);
            EditGravitationalAccelerationCommand = new DelegateCommand(EditGravitationalAcceleration);
            EditTemperatureCommand = new DelegateCommand(EditTemperature);
            EditMediumDensityCommand = new DelegateCommand(EditMediumDensity);

            HeadHeightCorrection = headHeightCorrectionT;

            // Must be set before the UpdateHeadHeightCorrection call at the end of the
            // constructor, which dereferences it.
            this.moduleInfo = ModuleInfo;
            var languageResource = LanguageHelper.LanguageResource;
            if (HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem)
            {
                // Stripping the suffix and trimming turns '100 cm' into 100; TryParse leaves the
                // field at 0 when the text does not parse.
                double.TryParse(HeadHeightCorrection.AltitudeDiff.Replace("cm", "").Trim(), out _HeadHeight);
                double.TryParse(HeadHeightCorrection.MediumDensityNum.Replace("kg/m³", "").Trim(), out _Density);
                double.TryParse(HeadHeightCorrection.GravitationalAcceleration.Replace("m/s²", "").Trim(), out _Gravity);
                // Exact match on the parsed density: 1.293 is labelled Air, 1.251 Nitrogen and any
                // other value Custom, so '1.293 kg/m³' gives Air while '1.2931 kg/m³' gives
                // Custom.
                switch (_Density)
                {
                    case 1.293:
                        HeadHeightCorrection.MediumDensityName = languageResource["Air"].ToString();
                        break;
                    case 1.251:
                        HeadHeightCorrection.MediumDensityName = languageResource["Nitrogen"].ToString();
                        break;
                    default:
                        HeadHeightCorrection.MediumDensityName = languageResource["Custom"].ToString();
                        break;
                }
            }
            else if (HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.ImperialSystem)
            {
                double.TryParse(HeadHeightCorrection.AltitudeDiff.Replace("in", "").Trim(), out _HeadHeight);
                double.TryParse(HeadHeightCorrection.MediumDensityNum.Replace("lb/ft³", "").Trim(), out _Density);
                double.TryParse(HeadHeightCorrection.GravitationalAcceleration.Replace("ft/s²", "").Trim(), out _Gravity);
                // Imperial presets are 0.081 for Air and 0.078 for Nitrogen, again matched
                // exactly.
                switch (_Density)
                {
                    case 0.081:
                        HeadHeightCorrection.MediumDensityName = languageResource["Air"].ToString();
                        break;
                    case 0.078:
                        HeadHeightCorrection.MediumDensityName = languageResource["Nitrogen"].ToString();
                        break;
                    default:
                        HeadHeightCorrection.MediumDensityName = languageResource["Custom"].ToString();
                        break;
                }
            }

            // Fetches the initial correction value so the view shows a result before any edit.
            UpdateHeadHeightCorrection();
        }

        private void ChangeEnable()
        {
            HeadHeightCorrection.IsEnable = !HeadHeightCorrection.IsEnable;
            UpdateHeadHeightCorrection();
        }

        private void EditSystemOfUnit(string strSystemOfUnit)
        {
            // The parameter must spell a SystemOfUnit member exactly, because Enum.Parse here is
            // case-sensitive and throws on an unknown name.
            SystemOfUnit systemOfUnit = (SystemOfUnit)Enum.Parse(typeof(SystemOfUnit), strSystemOfUnit);

            // Only a real change of system converts values; choosing the current system skips both
            // branches and just re-queries.
            if (HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.ImperialSystem && systemOfUnit == SystemOfUnit.MetricSystem)
            {
                // The cached values are converted unrounded and then shown rounded to 4, 3 and 2
                // decimals for height, density and gravity. The density label is not re-evaluated
                // here.
                _HeadHeight = HeadHeightUnitsHelper.ToSIHeight(_HeadHeight);
                HeadHeightCorrection.AltitudeDiff = $"{Math.Round(_HeadHeight, 4)} cm";

                _Density = HeadHeightUnitsHelper.ToSIDensity(_Density);
                HeadHeightCorrection.MediumDensityNum = $"{Math.Round(_Density, 3)} kg/m³";

                _Gravity = HeadHeightUnitsHelper.ToSIGravity(_Gravity);
                HeadHeightCorrection.GravitationalAcceleration = $"{Math.Round(_Gravity, 2)} m/s²";
            }
            else if (HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem && systemOfUnit == SystemOfUnit.ImperialSystem)
            {
                _HeadHeight = HeadHeightUnitsHelper.ToBIHeight(_HeadHeight);
                HeadHeightCorrection.AltitudeDiff = $"{Math.Round(_HeadHeight, 4)} in";

                _Density = HeadHeightUnitsHelper.ToBIDensity(_Density);
                HeadHeightCorrection.MediumDensityNum = $"{Math.Round(_Density, 3)} lb/ft³";

                _Gravity = HeadHeightUnitsHelper.ToBIGravity(_Gravity);
                HeadHeightCorrection.GravitationalAcceleration = $"{Math.Round(_Gravity, 2)} ft/s²";
            }

            // Assigned after the conversion, so each branch above compares the old system with the
            // requested one.
            HeadHeightCorrection.CurrentSystemOfUnit = systemOfUnit;
            UpdateHeadHeightCorrection();
        }

        /// <summary>
        /// Opens a numeric keyboard for the altitude difference, limited to ±1000 cm, or to that
        /// span converted to inches and widened to whole inches by Floor and Ceiling.
        /// </summary>
        private void EditAltitudeDiffence()
        {
            var languageResource = LanguageHelper.LanguageResource;
            string unit = "";
            string title = languageResource["AltitudeDiff"].ToString();
            ValueRangeType valueRange = default;
            if (HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem)
            {
                unit = " cm";
                valueRange = new ValueRangeType(-1000, 1000, unit);
            }
            else if (HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.ImperialSystem)
            {
                unit = " in";
                valueRange = new ValueRangeType(Math.Floor(HeadHeightUnitsHelper.ToBIHeight((double)-1000)), Math.Ceiling(HeadHeightUnitsHelper.ToBIHeight((double)1000)), unit);
            }

            // The current value is passed without its unit. Because unit has a leading space, a
            // returned '12.5' is stored as '12.5 cm'.
            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(title, valueRange, HeadHeightCorrection.AltitudeDiff.Replace(unit, "").Trim(), -1, true, false, "AltitudeDiff");
            var dialogResult = digitalKeyboard.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // Cache and display are updated only when the dialog returns true. On cancel both
                // stay unchanged, but the value is still re-queried.
                _HeadHeight = double.Parse(digitalKeyboard.ReturnValue);
                HeadHeightCorrection.AltitudeDiff = $"{digitalKeyboard.ReturnValue}{unit}";
            }
            UpdateHeadHeightCorrection();
        }

        /// <summary>
        /// Offers Air and Nitrogen presets in the current system: 1.293 and 1.251 kg/m³, or those
        /// values converted with ToBIDensity and rounded to 3 decimals. The allowed range is 0.01
        /// to 2000 kg/m³, or its rounded conversion.
        /// </summary>
        private void EditMediumDensity()
        {
            var languageResource = LanguageHelper.LanguageResource;
            string unit = "";
            string title = languageResource["StandardDensityOfMedium"].ToString();
            ValueRangeType valueRange = default;
            double air = 0;
            double nitrogen = 0;
            if (HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem)
            {
                unit = " kg/m³";
                valueRange = new ValueRangeType(0.01, 2000, unit);
                air = 1.293;
                nitrogen = 1.251;
            }
            else if (HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.ImperialSystem)
            {
                unit = " lb/ft³";
                valueRange = new ValueRangeType(Math.Round(HeadHeightUnitsHelper.ToBIDensity(0.01), 3), Math.Round(HeadHeightUnitsHelper.ToBIDensity((double)2000), 3), unit);
                air = Math.Round(HeadHeightUnitsHelper.ToBIDensity(1.293), 3);
                nitrogen = Math.Round(HeadHeightUnitsHelper.ToBIDensity(1.251), 3);
            }
            GasDensityDigitalKeyboard digitalKeyboard = new GasDensityDigitalKeyboard(title, valueRange, HeadHeightCorrection.MediumDensityNum.Replace(unit, ""),
                air, nitrogen);
            var dialogResult = digitalKeyboard.ShowDialog();

            if (dialogResult.HasValue && dialogResult.Value)
            {
                var value = Convert.ToDouble(digitalKeyboard.ReturnValue);
                // The accepted value is labelled by exact comparison with the same constants the
                // constructor uses for the current unit system.
                if (HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem)
                {
                    switch (value)
                    {
                        case 1.293:
                            HeadHeightCorrection.MediumDensityName = languageResource["Air"].ToString();
                            break;
                        case 1.251:
                            HeadHeightCorrection.MediumDensityName = languageResource["Nitrogen"].ToString();
                            break;
                        default:
                            HeadHeightCorrection.MediumDensityName = languageResource["Custom"].ToString();
                            break;
                    }
                }
                else if (HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.ImperialSystem)
                {
                    switch (value)
                    {
                        case 0.081:
                            HeadHeightCorrection.MediumDensityName = languageResource["Air"].ToString();
                            break;
                        case 0.078:
                            HeadHeightCorrection.MediumDensityName = languageResource["Nitrogen"].ToString();
                            break;
                        default:
                            HeadHeightCorrection.MediumDensityName = languageResource["Custom"].ToString();
                            break;
                    }
                }


                // The returned text is both parsed into the cache and stored verbatim with the
                // unit suffix.
                _Density = double.Parse(digitalKeyboard.ReturnValue);
                HeadHeightCorrection.MediumDensityNum = $"{digitalKeyboard.ReturnValue}{unit}";
            }
            UpdateHeadHeightCorrection();
        }

        /// <summary>
        /// Gravity is limited to 9–10 m/s², or to that span converted to ft/s² and widened to whole
        /// numbers.
        /// </summary>
        private void EditGravitationalAcceleration()
        {
            var languageResource = LanguageHelper.LanguageResource;
            string unit = "";
            string title = languageResource["GravitationalAcceleration"].ToString();
            ValueRangeType valueRange = default;
            if (HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem)
            {
                unit = " m/s²";
                valueRange = new ValueRangeType((double)9, (double)10, unit);
            }
            else if (HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.ImperialSystem)
            {
                unit = " ft/s²";
                valueRange = new ValueRangeType(Math.Floor(HeadHeightUnitsHelper.ToBIGravity(9)), Math.Ceiling(HeadHeightUnitsHelper.ToBIGravity(10)), unit);
            }
            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(title, valueRange, HeadHeightCorrection.GravitationalAcceleration.Replace(unit, ""));
            var dialogResult = digitalKeyboard.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                _Gravity = double.Parse(digitalKeyboard.ReturnValue);
                HeadHeightCorrection.GravitationalAcceleration = $"{digitalKeyboard.ReturnValue}{unit}";
            }
            UpdateHeadHeightCorrection();
        }

        /// <summary>
        /// Temperature takes its unit text and limits from HeadHeightCorrection. It is not
        /// converted when the unit system changes, so it has no cached number.
        /// </summary>
        private void EditTemperature()
        {
            var languageResource = LanguageHelper.LanguageResource;
            string unit = $" {HeadHeightCorrection.TemperatureUnit}";

            string title = languageResource["Temperature"].ToString();
            ValueRangeType valueRange = new ValueRangeType(HeadHeightCorrection.TemperatureLow, HeadHeightCorrection.TemperatureHigh, unit);
            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(title, valueRange, HeadHeightCorrection.Temperature.Replace(unit, ""));
            var dialogResult = digitalKeyboard.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                HeadHeightCorrection.Temperature = $"{digitalKeyboard.ReturnValue}{unit}";
            }
            UpdateHeadHeightCorrection();
        }

        /// <summary>
        /// Builds the request from the display strings, not the cached numbers: each string is
        /// stripped of the suffix for the current system and parsed, so '0.081 lb/ft³' sends
        /// Density 0.081 with IsMetric false.
        /// </summary>
        private void UpdateHeadHeightCorrection()
        {
            NngHeightCorrection headHeightCorrection = new NngHeightCorrection();
            headHeightCorrection.IsMetric = HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem;
            headHeightCorrection.Height = HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem ?
                double.Parse(HeadHeightCorrection.AltitudeDiff.Replace("cm", "").Trim()) : double.Parse(HeadHeightCorrection.AltitudeDiff.Replace("in", "").Trim());
            headHeightCorrection.Density = HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem ?
                double.Parse(HeadHeightCorrection.MediumDensityNum.Replace("kg/m³", "").Trim()) : double.Parse(HeadHeightCorrection.MediumDensityNum.Replace("lb/ft³", "").Trim());
            headHeightCorrection.Gravity = HeadHeightCorrection.CurrentSystemOfUnit == SystemOfUnit.MetricSystem ?
                double.Parse(HeadHeightCorrection.GravitationalAcceleration.Replace("m/s²", "").Trim()) : double.Parse(HeadHeightCorrection.GravitationalAcceleration.Replace("ft/s²", "").Trim());
            // Strips whatever TemperatureUnit currently holds, so '25 °C' minus '°C' gives 25.
            headHeightCorrection.Temperature = double.Parse(HeadHeightCorrection.Temperature.Replace(HeadHeightCorrection.TemperatureUnit, "").Trim());
            // Pressure and its unit id come from the module, not from this dialog.
            headHeightCorrection.Pressure = moduleInfo.FilterValue;
            headHeightCorrection.PressureUnitID = moduleInfo.UnitId;

            // Sends the request as JSON under GetHeightCorrectionValue through
            // Entity.ReqSendAndyRecv and reads the reply as an NngStringModel.
            var msg = Entity.ReqSendAndyRecv<NngHeightCorrection>(MethodName.GetHeightCorrectionValue, headHeightCorrection, SerializeType.Json);
            var result = msg.GetNngModel<NngStringModel>();
            if (result != null && result.StringValue != null)
            {
                AltitudeDiffCorrValue = result.StringValue;
            }
        }

        /// <summary>
        /// Runs the base save, then asks the view to close with a true dialog result.
        /// </summary>
        public override void Save()
        {
            base.Save();
            RaiseCloseRequest(true);
        }

    }
}
