/*
 * Reads a module's saved settings through UserConfigManager and applies them to its functional
 * items, one range at a time, then reselects the saved range. LoadModule runs first, so the
 * module's file exists and records its category before any range is read. Each range text is
 * trimmed to match the trimmed keys that UserConfigManager stores. A range that was never saved
 * comes back with default values.
 */
using Obdalio.Business;
using Obdalio.Business.Humidity;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule;
using Obdalio.Business.Temperature;
using Obdalio.Business.THModule;
using Obdalio.Core;
using ZALVOTRA.ConfigCenter;

namespace ZALVOTRA.BLL.Modules
{
    /// <summary>
    /// Puts a module's stored user settings in force: for every range its shown unit, pressure type,
    /// resolution and reading rate, and its filter, stability, tare and height-correction settings;
    /// then the range last selected. Settings are kept per module (Name for inner modules, else SN)
    /// and range text.
    /// </summary>
    public static class PMConfigHelper
    {
        public static void LoadPMConfig(TelveriaPressureModule module)
        {
            var key = module.IsInnerModule ? module.Name : module.SN;
            UserConfigManager.LoadModule(key, module.ModuleCategory.ToString());
            foreach (var item in module.Channel.PressureFunctionalItems)
            {
                var range = item.InnerRange.RangeText.Trim();
                var config = UserConfigManager.GetPressureModuleConfig(key, range);
                // A fresh config has Resolution 0, so an unsaved range keeps the item's current
                // parameters. When the module serves as the system atmosphere, type G is used
                // whatever type was saved.
                if (config.Unit is PressureUnit unit && config.Resolution > 0)
                    item.SetParameters(module.AsSystemATM ? PressureType.G : config.PressureType, unit, config.Resolution);
                // The default ReadingRate is 1, so even an unsaved range gets SetReadingRate(1,
                // 1).
                if (config.ReadingRate > 0)
                    item.SetReadingRate(1, config.ReadingRate);
                LoadFunctionConfigs(item, key, range, module.Channel.Range);
            }
            var selected = UserConfigManager.GetModuleSelectRangeConfig(key).SelectRange?.Trim();
            // A saved text that matches no range, including the empty default, leaves the
            // channel's selection as it was.
            var selectedItem = module.Channel.PressureFunctionalItems.FirstOrDefault(o => o.InnerRange.RangeText.Trim() == selected);
            if (selectedItem != null)
                module.Channel.SetFunctionalItems(module.Channel.FunctionalItems, selectedItem);
        }

        public static void LoadHTConfig(HTModule module)
        {
            UserConfigManager.LoadModule(module.SN, module.ModuleCategory.ToString());
            foreach (var item in module.Channel.FunctionalItems.OfType<BaseFunctionalItem>())
            {
                var range = item.InnerRangeBase.RangeText.Trim();
                var config = UserConfigManager.GetHTModuleConfig(module.SN, range, module.Channel.Signal);
                if (config.Resolution > 0)
                {
                    // Only humidity and temperature items take a resolution, and a temperature
                    // item also gets the temperature unit from the personalization settings. Items
                    // of any other type still receive the function settings below.
                    if (item is HumidityFunctionalItem h) h.SetParameters(config.Resolution);
                    else if (item is TemperatureFunctionalItem t) t.SetParameters(UserConfigManager.GetPersonalizationConfig().TUnit, config.Resolution);
                }
                LoadFunctionConfigs(item, module.SN, range, null);
            }
        }

        private static void LoadFunctionConfigs(IFunctionalItem item, string key, string range, TRange stabilityRange)
        {
            item.FuncMgr.configHelper.SetFilterConfig(UserConfigManager.GetFilterConfig(key, range));
            item.FuncMgr.configHelper.SetStabilityConfig(UserConfigManager.GetStabilityConfig(key, range), stabilityRange);
            item.FuncMgr.configHelper.SetTareConfig(UserConfigManager.GetTareConfig(key, range));
            item.FuncMgr.configHelper.SetHeightCorrectionConfig(UserConfigManager.GetHeightCorrectionConfig(key, range), true);
        }
    }
}
