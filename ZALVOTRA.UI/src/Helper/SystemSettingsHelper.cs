/*
 * Turns the live channel data the service last reported into cards for the system settings screen.
 * It keeps only entries of Entity.LiveDataList that are online and enabled, derives each card's
 * ModuleId from the channel name, and copies the readings and unit. It then returns the cards
 * ordered by ModuleId.
 */
using ZALVOTRA.Common;
using ZALVOTRA.Models;
using static NngInteractiveFramework.NngModelDefine;

namespace ZALVOTRA.Helper
{
    public static class SystemSettingsHelper
    {
        /// <summary>
        /// The channels the service last reported online and enabled, as cards for the system
        /// settings screen (ModuleId 1 to 5 for CH1 to CH5, 99 for the virtual channel).
        /// </summary>
        public static List<ModuleInfo> GetModuleInfos()
        {
            var modules = new List<ModuleInfo>();
            // When no live data has arrived yet, the result is an empty list, not null, so callers
            // can bind it directly.
            if (Entity.LiveDataList == null)
            {
                return modules;
            }
            foreach (var liveData in Entity.LiveDataList.Where(o => o.IsOnline && o.Enabled))
            {
                // The virtual channel is recognised by its name alone, compared with the enum
                // member's text.
                bool isVirtual = liveData.Name == ChannelName.Virtual.ToString();
                int channel;
                // Removing "CH" from "CH3" leaves "3", so ModuleId is 3; a null name or one that
                // does not parse, such as "AUX", gets 0 and sorts before CH1.
                modules.Add(new ModuleInfo
                {
                    Id = liveData.Id,
                    ChannelName = liveData.Name,
                    ModuleId = isVirtual ? 99 : (int.TryParse(liveData.Name?.Replace("CH", ""), out channel) ? channel : 0),
                    PortName = liveData.PortName,
                    MeasureType = liveData.MType,
                    IsPModule = liveData.MType == ModuleType.Pressure,
                    IsVirtualModule = isVirtual,
                    ChannelInfo = liveData.Channel,
                    MeasureValue = liveData.ValueText,
                    FilterValue = liveData.FilterValue,
                    MeasureUnit = liveData.UnitText,
                    UnitId = liveData.UnitID,
                    PressureType = liveData.PType,
                    IsAutoRange = liveData.IsAutoRange,
                });
            }
            // OrderBy is stable, so cards with equal ModuleId (two that both got 0, say) keep the
            // service's order, and 99 places the virtual channel after CH1 to CH5.
            return modules.OrderBy(o => o.ModuleId).ToList();
        }
    }
}
