/*
 * Builds, once per process, a catalog of thermocouple and resistance-thermometer converters keyed
 * by sub-DUT type ID, and answers lookups against it. The static constructor fills the two shared
 * lists: thermocouples from a table of TC definitions with millivolt limits, and RTDs from
 * explicit ohm ranges, all with temperatures in degrees Celsius. Lookups by ID either return the
 * Clone() result of a stored entry or the stored entry itself, depending on the method. Name
 * lookups fall back through exact, prefix and substring matches. All methods read these two lists,
 * so changes made to the list returned by GetTCConverterList are seen by every later lookup.
 */
using System.Collections.Generic;
using PrinoTo.MetrologyBase.Temperatures.Conversions;
using Selbera.Domain.Electricity;
using Selbera.Domain.Formulae.Temperature.TCS;
using Selbera.Domain.Thermology;
using Selbera.Domain.Formulae.Temperature;
using System.Linq;

namespace PrinoTo.MetrologyBase.Conversions
{
    public class TSensorConverterHelper
    {
        /// <summary>
        /// Thermocouple entries, filled once by the static constructor. GetTCConverterList exposes
        /// this very list, so additions or removals made there affect IsTC and every ID or name
        /// lookup.
        /// </summary>
        static List<TCConverter> tcConversionList;
        /// <summary>
        /// Resistance-thermometer entries in declaration order. That order decides which entry wins
        /// when a name lookup falls back to substring matching.
        /// </summary>
        static List<RTDConverterBase> rtdConversionList;

        /// <summary>
        /// Runs once before the first use of any member. If it throws, for example on a repeated
        /// dictionary key, every later use of the class fails with a TypeInitializationException.
        /// </summary>
        static TSensorConverterHelper()
        {
            #region 热电偶

            tcConversionList = new List<TCConverter>();
            rtdConversionList = new List<RTDConverterBase>();
            // Maps each sub-DUT type constant to its TC definition. A key repeated in this
            // initializer throws ArgumentException, so each constant used here must have a
            // distinct value.
            Dictionary<int, TC> dic = new Dictionary<int, TC>()
            {
                {SubDUTTypeConstant.T_NOBLE_METAL_TC_S, TC.S }, {SubDUTTypeConstant.T_NOBLE_METAL_TC_R, TC.R }, {SubDUTTypeConstant.T_NOBLE_METAL_TC_B, TC.B }, {SubDUTTypeConstant.T_CHEAP_METAL_TC_K, TC.K },{SubDUTTypeConstant.T_CHEAP_METAL_TC_N, TC.N }, {SubDUTTypeConstant.T_CHEAP_METAL_TC_E, TC.E }, {SubDUTTypeConstant.T_CHEAP_METAL_TC_J, TC.J }, {SubDUTTypeConstant.T_CHEAP_METAL_TC_T, TC.T }, {SubDUTTypeConstant.T_CHEAP_METAL_TC_C, TC.C },{SubDUTTypeConstant.T_CHEAP_METAL_TC_D, TC.D }, {SubDUTTypeConstant.T_CHEAP_METAL_TC_G, TC.G }, {SubDUTTypeConstant.T_CHEAP_METAL_TC_LR, TC.LR }, {SubDUTTypeConstant.T_CHEAP_METAL_TC_L, TC.L }, {SubDUTTypeConstant.T_CHEAP_METAL_TC_U, TC.U }, {SubDUTTypeConstant.T_CHEAP_METAL_TC_A, TC.A}
            };

            // Each converter copies its electrical and temperature limits from the TC definition.
            // Its units are fixed to millivolts and degrees Celsius, it is marked convertible, and
            // its precision limit is 1e-7. The TC value's Name becomes the converter name that the
            // name lookups match against.
            tcConversionList.AddRange(dic.Select(d => new TCConverter
                (
                    sensorTypeID: d.Key,
                    name: d.Value.Name,
                    officalName: d.Value.OfficalName, eMin: d.Value.EMin, eMax: d.Value.EMax, electricalUnit: VoltageUnit.mV,
                    tMin: d.Value.TMin, tMax: d.Value.TMax, temperatureUnit: TemperatureUnit.C,
                    isConvertible: true, precisionLimit: 0.0000001)));

            #endregion

            #region 铂电阻

            // Limits are in ohms and degrees Celsius. Pt100(3910) and Pt100(3911) share one
            // converter class and identical limits, and differ only by type ID and name. The CVD
            // entry takes no resistance range or r0 here. Because substring lookups return the
            // first hit, inserting an entry earlier in this list can change which sensor a partial
            // name resolves to.
            IEnumerable<RTDConverterBase> rtds = new List<RTDConverterBase>()
            {
                new RTD_Pt3850_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT100_385,name:"Pt100(385)", officalName:"Pt100(385)",
                                        eMin:18.0786, eMax: 390.7737, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 100, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Pt3910_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT100_3910,name:"Pt100(3910)", officalName:"Pt100(3910)",
                                        eMin:18.8213, eMax: 395.4168, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 100, isConvertible: true, precisionLimit:0.0000001),
                new RTD_Pt3910_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT100_3911,name:"Pt100(3911)", officalName:"Pt100(3911)",
                                        eMin:18.8213, eMax: 395.4168, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 100, isConvertible: true, precisionLimit:0.0000001),
                new RTD_Pt3916_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT100_3916,name:"Pt100(3916)", officalName:"Pt100(3916)",
                                        eMin:16.5563, eMax:396.5959, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 100, isConvertible: true, precisionLimit:0.0000001),
                new RTD_Pt3926_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT100_3926,name:"Pt100(3926)", officalName:"Pt100(3926)",
                                        eMin:16.8049, eMax:395.4613, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 100, isConvertible: true, precisionLimit:0.0000001),
                new RTD_Pt3850_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT10,name:"Pt10(385)", officalName:"Pt10(385)",
                                        eMin:1.8088, eMax: 39.0774, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 10, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Pt3850_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT25,name:"Pt25(385)", officalName:"Pt50(385)",
                                        eMin:11, eMax: 100, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 25, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Pt3850_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT50,name:"Pt50(385)", officalName:"Pt50(385)",
                                        eMin:9.044, eMax: 195.387, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 50, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Pt3850_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT200,name:"Pt200(385)", officalName:"Pt200(385)",
                                        eMin:36.176, eMax: 781.548, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 200, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Pt3850_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT300,name:"Pt300(385)", officalName:"Pt300(385)",
                                        eMin:56.8567, eMax: 1170.5652, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 300, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Pt3850_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT400,name:"Pt400(385)", officalName:"Pt400(385)",
                                        eMin:72.352, eMax: 1563.096, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 400, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Pt3850_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT500,name:"Pt500(385)", officalName:"Pt500(385)",
                                        eMin:90.4378, eMax: 1953.8687, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 500, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Pt3850_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT1000,name:"Pt1000(385)", officalName:"Pt1000",
                                        eMin:180.8756, eMax: 3907.7373, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 1000, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Pt3850_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT2000,name:"Pt2000(385)", officalName:"Pt2000(385)",
                                        eMin:379.0446, eMax: 7803.7682, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 2000, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Cu428_Converter_94(sensorTypeID:SubDUTTypeConstant.T_RTD_CU50,name:"Cu50(428)", officalName:"Cu50(428)",
                                        eMin:39.026, eMax: 82.3497, electricalUnit: ResistanceUnit.Ohm, tMin:-50, tMax:150, temperatureUnit: TemperatureUnit.C, r0: 50, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Cu428_Converter_94(sensorTypeID:SubDUTTypeConstant.T_RTD_CU100,name:"Cu100(428)", officalName:"Cu100(428)",
                                        eMin:78.052, eMax: 164.6993, electricalUnit: ResistanceUnit.Ohm, tMin:-50, tMax:150, temperatureUnit: TemperatureUnit.C, r0: 100, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Cu427_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_CU10,name:"Cu10(427)", officalName:"Cu10(427)",
                                        eMin:1.0161, eMax:19.1547, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:260, temperatureUnit: TemperatureUnit.C, r0: 9.035, isConvertible: true, precisionLimit:0.0000001) ,

                new RTD_Ni617_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_NI100_617,name:"Ni100(617)", officalName:"Ni100(617)",
                                        eMin:68.9863, eMax:224.0565, electricalUnit: ResistanceUnit.Ohm, tMin:-60, tMax:180, temperatureUnit: TemperatureUnit.C, r0:100, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Ni618_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_NI100_618,name:"Ni100(618)", officalName:"Ni100(618)",
                                        eMin:51.6749, eMax:300.8433, electricalUnit: ResistanceUnit.Ohm, tMin:-100, tMax:260, temperatureUnit: TemperatureUnit.C, r0:100, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Ni672_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_NI120_672,name:"Ni120(617)", officalName:"Ni120(617)",
                                        eMin:65.9499, eMax:381.7089, electricalUnit: ResistanceUnit.Ohm, tMin:-80, tMax:260, temperatureUnit: TemperatureUnit.C, r0: 120, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Ni500_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_NI1000, name:"Ni1000", officalName:"Ni1000",
                                        eMin:786.900, eMax:1805.600, electricalUnit: ResistanceUnit.Ohm, tMin:-50, tMax:150, temperatureUnit: TemperatureUnit.C, r0: 1000, isConvertible: true, precisionLimit:0.0000001) ,

                new CVDEquation(sensorTypeID:SubDUTTypeConstant.T_RTD_CVD,name:"CVD", officalName:"CVD", electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, isConvertible: true, precisionLimit:0.0000001)
            };

            // The local collection is not used after its entries are copied into the shared list.
            rtdConversionList.AddRange(rtds);

            #endregion
        }

        /// <summary>
        /// Finds the thermocouple entry with this type ID and returns its Clone() result rather
        /// than the stored reference. The result is null when no entry has the ID. Because the cast
        /// uses as, it is also null when Clone returns something that is not a TCConverter.
        /// </summary>
        public static TCConverter GetTCConversion(int subDUTTypeID)
        {
            // FirstOrDefault stops at the first match, so if two entries shared an ID, only the
            // earlier one would be reachable.
            var data = tcConversionList.FirstOrDefault(t => t.TypeID == subDUTTypeID);
            if (data == null) return null;

            data = data.Clone() as TCConverter;

            return data;
        }

        /// <summary>
        /// Same pattern as GetTCConversion, but over the RTD list: null for an unknown ID,
        /// otherwise the entry's Clone() cast with as. Unlike GetConverterBase, it does not fall
        /// back to the thermocouple list.
        /// </summary>
        public static RTDConverterBase GetRTDConversion(int subDUTTypeID)
        {
            var data = rtdConversionList.FirstOrDefault(t => t.TypeID == subDUTTypeID);
            if (data == null) return null;

            data = data.Clone() as RTDConverterBase;

            return data;
        }

        /// <summary>
        /// 是否是热电偶
        /// </summary>
        /// <param name="subDUTTypeID"></param>
        /// <returns></returns>
        public static bool IsTC(int subDUTTypeID)
        {
            // Only the thermocouple list is searched. An RTD ID and an unregistered ID both give
            // false, so false does not mean the ID is an RTD.
            var data = tcConversionList.FirstOrDefault(t => t.TypeID == subDUTTypeID);
            if (data == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the shared static list itself, not a copy and not clones. A caller that adds,
        /// removes or reorders entries changes what GetTCConversion, IsTC and both GetConverterBase
        /// overloads see afterwards.
        /// </summary>
        public static List<TCConverter> GetTCConverterList()
        {
            return tcConversionList;
        }

        /// <summary>
        /// Returns a new list holding the RTD entries minus those named in the exclusion list
        /// below: Pt200 through Pt2000, the three Ni100/Ni120 entries, Ni1000 and CVD. What remains
        /// is Pt100 in its five variants, then Pt10, Pt25, Pt50 and the three copper types, in
        /// their stored order. The list is new on each call, but its elements are the stored
        /// instances, not clones.
        /// </summary>
        public static List<RTDConverterBase> GetRTDConverterList()
        {
            // These instances are built only so their Name can be matched, and they are discarded
            // when the method returns. Matching is by Name, so an entry here must carry exactly
            // the same name string as in the static constructor to be excluded.
            List<RTDConverterBase> rtds = new List<RTDConverterBase>()
                {
                     new RTD_Pt3850_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT200,name:"Pt200(385)", officalName:"Pt200(385)",
                                        eMin:36.176, eMax: 781.548, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 200, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Pt3850_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT300,name:"Pt300(385)", officalName:"Pt300(385)",
                                        eMin:56.8567, eMax: 1170.5652, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 300, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Pt3850_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT400,name:"Pt400(385)", officalName:"Pt400(385)",
                                        eMin:72.352, eMax: 1563.096, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 400, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Pt3850_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT500,name:"Pt500(385)", officalName:"Pt500(385)",
                                        eMin:90.4378, eMax: 1953.8687, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 500, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Pt3850_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT1000,name:"Pt1000(385)", officalName:"Pt1000",
                                        eMin:180.8756, eMax: 3907.7373, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 1000, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Pt3850_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_PT2000,name:"Pt2000(385)", officalName:"Pt2000(385)",
                                        eMin:379.0446, eMax: 7803.7682, electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, r0: 2000, isConvertible: true, precisionLimit:0.0000001) ,

                  new RTD_Ni617_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_NI100_617,name:"Ni100(617)", officalName:"Ni100(617)",
                                        eMin:68.9863, eMax:224.0565, electricalUnit: ResistanceUnit.Ohm, tMin:-60, tMax:180, temperatureUnit: TemperatureUnit.C, r0:100, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Ni618_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_NI100_618,name:"Ni100(618)", officalName:"Ni100(618)",
                                        eMin:51.6749, eMax:300.8433, electricalUnit: ResistanceUnit.Ohm, tMin:-100, tMax:260, temperatureUnit: TemperatureUnit.C, r0:100, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Ni672_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_NI120_672,name:"Ni120(617)", officalName:"Ni120(617)",
                                        eMin:65.9499, eMax:381.7089, electricalUnit: ResistanceUnit.Ohm, tMin:-80, tMax:260, temperatureUnit: TemperatureUnit.C, r0: 120, isConvertible: true, precisionLimit:0.0000001) ,
                new RTD_Ni500_Converter(sensorTypeID:SubDUTTypeConstant.T_RTD_NI1000, name:"Ni1000", officalName:"Ni1000",
                                        eMin:786.900, eMax:1805.600, electricalUnit: ResistanceUnit.Ohm, tMin:-50, tMax:150, temperatureUnit: TemperatureUnit.C, r0: 1000, isConvertible: true, precisionLimit:0.0000001) ,

                new CVDEquation(sensorTypeID:SubDUTTypeConstant.T_RTD_CVD,name:"CVD", officalName:"CVD", electricalUnit: ResistanceUnit.Ohm, tMin:-200, tMax:850, temperatureUnit: TemperatureUnit.C, isConvertible: true, precisionLimit:0.0000001)
                };

            // Pt200, Pt300, Pt400, Pt500, Pt1000, Pt2000, 

            // Ni 618, 617, 672
            List<RTDConverterBase> result = new List<RTDConverterBase>(rtdConversionList);
            // For each excluded name, only the first entry with that name is removed. When none
            // matches, data is null and Remove(null) returns false without throwing, so an
            // exclusion that matches nothing is silently ignored.
            rtds.ForEach(p =>
            {
                var data = result.Where(q => q.Name == p.Name).FirstOrDefault();
                var removeRes = result.Remove(data);
            });

            return result;
        }

        /// <summary>
        /// Searches the RTD list first and then the thermocouple list, so an ID present in both
        /// resolves to the RTD. Unlike GetTCConversion and GetRTDConversion, it returns the stored
        /// entry itself rather than a clone. It returns null when neither list has the ID.
        /// </summary>
        public static TSensorConverterBase GetConverterBase(int subDUTTypeID)
        {
            TSensorConverterBase converter = rtdConversionList.FirstOrDefault(t => t.TypeID == subDUTTypeID);
            if (converter == null)
            {
                converter = tcConversionList.FirstOrDefault(t => t.TypeID == subDUTTypeID);
            }

            return converter;
        }

        /// <summary>
        /// Take the name "Cu". No RTD name equals it or starts with "Cu(". Unless a thermocouple is
        /// named exactly "Cu", the substring step returns Cu50(428), the first copper entry in list
        /// order.
        /// </summary>
        public static TSensorConverterBase GetConverterBase(string sensorName)
        {
            // An RTD whose name equals sensorName, or equals it followed by "(", is preferred, then
            // a TC of exactly that name, so "Pt10" finds Pt10(385) and "N" finds type N. Otherwise
            // matches by case-sensitive substring, and the first hit in list order wins. A null
            // sensorName throws ArgumentNullException.
            TSensorConverterBase converter = rtdConversionList.FirstOrDefault(t => t.Name == sensorName || t.Name.StartsWith(sensorName + "("))
                ?? (TSensorConverterBase)tcConversionList.FirstOrDefault(t => t.Name == sensorName)
                ?? rtdConversionList.FirstOrDefault(t => t.Name.Contains(sensorName));
            if (converter == null)
            {
                converter = tcConversionList.FirstOrDefault(t => t.Name.Contains(sensorName));
            }

            return converter;
        }
    }
}
