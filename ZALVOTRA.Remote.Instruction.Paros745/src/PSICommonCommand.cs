/*
 * Implements the Paros745-style two-letter command set, answering each request from the live
 * channel data and configuration reached through NngCommonCommand, or from settings kept in static
 * fields. Initialize binds every code to a handler, and each handler turns the request's Param
 * into a CommandResponse; setters change state only after EW has set CommandRequest.IsEnableWrite
 * and Param parses, and otherwise just report the current value. Pressure and temperature readings
 * go through one formatting path, which adds an underscore prefix, a tare marker and a unit label
 * as the US, SU, ZI and DL settings direct. Continuous commands share one static timer that sends
 * a reading each second, and hold commands store a snapshot for DB to return later.
 */
using Paros745.Protocol;
using Paros745.Protocol.Command;
using ZALVOTRA.Remote.Nng;
using System.Linq;
using System;
using System.IO;
using System.Security.Cryptography;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Timers;
using Obdalio.Core;

namespace ZALVOTRA.Remote.Instruction.Paros745.Commands
{
    public class PSICommonCommand
    {
        /// <summary>
        /// Pressure unit table whose array index is the number UN reads and writes, paired with the
        /// unit ID the channel uses; for example index 3 maps to ID 1137, shown as "bar". Slot 0
        /// holds the user unit with ID -1, and UM replaces its label at runtime.
        /// </summary>
        internal static Tuple<int, string>[] PRESSURE_UNITS =
        {
            Tuple.Create(-1, "user1"),
            Tuple.Create(1141, "psi"),
            Tuple.Create(1138, "mbar"),
            Tuple.Create(1137, "bar"),
            Tuple.Create(1133, "kPa"),
            Tuple.Create(1132, "MPa"),
            Tuple.Create(1156, "inHg@0°C"),
            Tuple.Create(1158, "mmHg@0°C"),
            Tuple.Create(2008, "mH2O@4°C")
        };
        /// <summary>
        /// Selects what each tick of the continuous send timer transmits; the handlers for P2, P4,
        /// P7, Q2 and Q4 set it.
        /// </summary>
        internal enum ContinuousSendMode
        {
            None = 0,
            PressurePeriod = 1,
            PressureValue =2,
            TemperaturePeriod =3,
            TemperatureValue =4
        }

        /// <summary>
        /// Fixed reading returned by P1, P6 and the PressurePeriod continuous mode; nothing in this
        /// class changes it.
        /// </summary>
        private static int _MeasurePressurePeriod = 1000;

        /// <summary>
        /// Fixed reading returned by Q1, Q6 and the TemperaturePeriod continuous mode; nothing in
        /// this class changes it.
        /// </summary>
        private static int _MeasureTemperatruePeriod = 1000;

        /// <summary>
        /// Integration times in the units the PI, TI, PR and TR commands use, stored only as
        /// multiples of 10; they are reported back but not used in any measurement here.
        /// </summary>
        private static int _PITime = 1000;

        private static int _TITime = 1000;

        private static int _PRTime = 1000;

        private static int _TRTime = 1000;

        /// <summary>
        /// Output mode from MD; writes outside 0 to 3 are ignored.
        /// </summary>
        private static byte _MDOutput = 0;

        /// <summary>
        /// Value stored and echoed by PS; nothing else in this class reads it.
        /// </summary>
        private static int _PSInterval = 0;

        /// <summary>
        /// When true, ZS and ZV ignore writes but still report the tare state or value.
        /// </summary>
        private static bool _ZLTareLocked = false;

        private static int _OPAlarm = 0;

        /// <summary>
        /// Tare value that ZS=2 writes to the channel; ZS=1 fills it with the formatted pressure
        /// reading, and ZV sets it from a parsed number.
        /// </summary>
        private static string _ZV = "0";

        /// <summary>
        /// Display flags, each active only when equal to 1: US appends the unit label, SU adds
        /// underscore separators, ZI adds a "T" when tare is on, and DL switches to the fixed
        /// signed number format.
        /// </summary>
        private static byte _USConfig = 0;
        private static byte _SUConfig = 0;
        private static byte _ZIConfig = 0;
        private static byte _DLConfig = 0;

        /// <summary>
        /// Yields "_" when SU is 1 and an empty string otherwise; the setter discards its value, so
        /// only SetUnderScoreSeparator changes the result.
        /// </summary>
        public static string UnderScoreSuffix
        {
            get
            {
                if (_SUConfig == (byte)1)
                    return "_";
                else
                    return string.Empty;
            }
            private set { }
        }

        private static ContinuousSendMode _CSMode = ContinuousSendMode.None;

        /// <summary>
        /// One timer is shared by all continuous commands; the callback sets it to null after a
        /// failed send so that the next continuous command builds a new one.
        /// </summary>
        public static System.Timers.Timer _ContinuousSendTimer = null;

        /// <summary>
        /// Runs on each timer tick: picks the payload for the current mode and sends a frame of
        /// "*", the request's source address, its target address and the payload. With mode None
        /// the timer is stopped and, as the payload stays empty, nothing is sent.
        /// </summary>
        private static void ContinuousSendCallback(object sender, ElapsedEventArgs e,CommandRequest req)
        {
            string PayLoad = string.Empty;
            string resultStr = string.Empty;
            switch (_CSMode) {
                case ContinuousSendMode.None:
                    _ContinuousSendTimer.Stop();
                    break;
                case ContinuousSendMode.PressurePeriod:
                    PayLoad = _MeasurePressurePeriod.ToString();
                    break;
                case ContinuousSendMode.PressureValue:
                    PayLoad = GetMeasurePressureValue();
                    break;
                case ContinuousSendMode.TemperatureValue:
                    PayLoad = GetMeasureTemperatrueValue();
                    break;
                case ContinuousSendMode.TemperaturePeriod:
                    PayLoad = _MeasureTemperatruePeriod.ToString();
                    break;
                default:
                    break;
            }
            // An empty payload means nothing to report this tick, so no frame goes out.
            if ( !string.IsNullOrEmpty(PayLoad) )
            {
                try
                {
                    resultStr = "*" + req.SourseAddress + req.TargetAddress + PayLoad;
                    req?.Request.Send(resultStr);
                }
                catch (Exception ex)
                {
                    _ContinuousSendTimer?.Stop();
                    _ContinuousSendTimer = null;
                    return;
                }
            }

        }

        /// <summary>
        /// Binds each two-letter code to its handler; the period and value readers (P1, P3, Q1, Q3)
        /// come first, then hold and dump, continuous output, integration times, units, tare,
        /// display flags and identity queries.
        /// </summary>
        public void Initialize(PSI psi)
        {
            psi.Commands.AddCommand(// Command List
                            new PSICommand[]
                            {
                                new PSICommand("P1", MeasurePressurePeriod),
                                new PSICommand("P3", MeasurePressureValue),
                                new PSICommand("Q1", MeasureTemperaturePeriod),
                                new PSICommand("Q3", MeasureTemperatureValue),

                                new PSICommand("P5", HoldMeasurePressureValue),
                                new PSICommand("P6", HoldMeasurePressurePeriod),
                                new PSICommand("Q5", HoldMeasureTemperatureValue),
                                new PSICommand("Q6", HoldMeasureTemperaturePeriod),
                                new PSICommand("DB", SendDumpBuffer),

                                new PSICommand("P2", ContinuousMeasurePressurePeriod),
                                new PSICommand("P4", ContinuousMeasurePressureValue),
                                new PSICommand("P7", ContinuousMeasurePressureValueHSpeed),
                                new PSICommand("PS", TemperatrueMeasureInterval,true),
                                new PSICommand("Q2", ContinuousMeasureTemperaturePeriod),
                                new PSICommand("Q4", ContinuousMeasureTemperatureValue),


                                new PSICommand("EW", EnableWrite, true),
                                new PSICommand("PI", PressureTimeIntegrationTime, true),
                                new PSICommand("TI", TemperatureTimeIntegrationTime , true),
                                new PSICommand("PR", PressurePeriodIntegrationTime , true),
                                new PSICommand("TR", TemperaturePeriodIntegrationTime , true),
                                new PSICommand("MD", SetOutputModel, true),

                                new PSICommand("UN", SetPUnits , true),
                                new PSICommand("UF", SetUserDefinePUnits, true),
                                new PSICommand("TU", SetTUnits, true),

                                new PSICommand("ZS", SetTareEnable, true),
                                new PSICommand("ZV", SetTareValue, true),
                                new PSICommand("ZL", SetTareLock, true),

                                new PSICommand("OP", SetOverPressureAlarm,true),
                                new PSICommand("US", SetUnitsSuffix, true),
                                new PSICommand("SU", SetUnderScoreSeparator, true),
                                new PSICommand("ZI", SetTaringIndication, true),
                                new PSICommand("DL", SetDataFormat, true),
                                new PSICommand("UM", SetUnitsLabel, true),

                                new PSICommand("SN", GetSerialNumber,true),
                                new PSICommand("VR", GetFirmwareVersion,true),
                                new PSICommand("MN", GetModelNumber,true),
                                new PSICommand("PF", GetFullScale,true),
                                new PSICommand("PO", GetPressureType,true),
                            });

            var _l = Obdalio.Core.PressureUnit.GPa.Name;
        }

        /// <summary>
        /// Maps the first online channel's type letter to a number, ignoring case: "A" gives "0",
        /// "G" gives "1" and "D" gives "2". Any other letter, no channel, or a failed query gives
        /// an empty reply.
        /// </summary>
        private CommandResponse GetPressureType(CommandRequest request)
        {
            string result = string.Empty;
            // 获取通道类型
            if (NngCommonCommand.GetOnlineChannelPType(out var types))
            {
                // 假定只有一个通道
                if (types.Count > 0)
                {
                    var _type = types[0].Item2;
                    if (_type.Equals("A", StringComparison.CurrentCultureIgnoreCase))
                        result = "0";
                    else if (_type.Equals("G", StringComparison.CurrentCultureIgnoreCase))
                        result = "1";
                    else if (_type.Equals("D", StringComparison.CurrentCultureIgnoreCase))
                        result = "2";
                }
            }
            return new CommandResponse(result);
        }

        /// <summary>
        /// Replies with the largest full scale value found on the first online channel, read from
        /// its range fields.
        /// </summary>
        private CommandResponse GetFullScale(CommandRequest request)
        {
            double result = 0.0;
            // 获取当前的通道信息
            if (NngCommonCommand.GetOnlineChannelInfo(out var channelList))
            {
                if (channelList != null)
                {
                    // The channel's fourth field holds the number of ranges, and each range's full
                    // scale value is at field i*4+5. The reply is the largest value that parses,
                    // or 0 when none does.
                    if (channelList.Count > 0 && int.TryParse(channelList[0].Item2[3], out int count))
                    {
                        for (int i = 0; i < count; i++)
                        {
                            if (double.TryParse(channelList[0].Item2[i * 4 + 5], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double temp))
                            {
                                result = temp > result ? temp : result;
                            }
                        }
                    }
                }
            }
            // Written in invariant culture, so a full scale of 25 replies "25" and no parsable
            // range replies "0".
            return new CommandResponse(result.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        private CommandResponse GetModelNumber(CommandRequest request)
        {
            // A fixed model string, not read from the device.
            return new CommandResponse("745-15A");
        }

        /// <summary>
        /// Empty reply when the version query fails; SN below follows the same pattern.
        /// </summary>
        private CommandResponse GetFirmwareVersion(CommandRequest request)
        {
            string result = string.Empty;
            // 获取配置信息
            if (NngCommonCommand.GetVersion(out string version))
            {
                result = version;
            }
            return new CommandResponse(result);
        }

        private CommandResponse GetSerialNumber(CommandRequest request)
        {
            string result = string.Empty;
            // 获取配置信息
            if (NngCommonCommand.GetSN(out string sn))
            {
                result = sn;
            }
            return new CommandResponse(result);
        }

        /// <summary>
        /// Sets TR on its own. The parsed time is divided by 10, rounded and multiplied back, so
        /// writes keep only multiples of 10: 1234 becomes 123.4, which converts to 123 and gives
        /// 1230.
        /// </summary>
        private CommandResponse TemperaturePeriodIntegrationTime(CommandRequest request)
        {
            if (CommandRequest.IsEnableWrite && double.TryParse(request.Param, out double RXTimeDouble))
            {
                // Convert.ToInt32 rounds halves to the even integer, so 1225 yields 122.5, which
                // becomes 122 and gives 1220, while 1235 gives 1240.
                _TRTime = 10 * Convert.ToInt32(Math.Round(RXTimeDouble / 10, 1));
            }

            return new CommandResponse(_TRTime.ToString());
        }

        /// <summary>
        /// Writing PR also sets TR to four times the rounded step: 1234 gives PR 1230 and TR 4920.
        /// A later TR write can then change TR by itself.
        /// </summary>
        private CommandResponse PressurePeriodIntegrationTime(CommandRequest request)
        {
            if (CommandRequest.IsEnableWrite && double.TryParse(request.Param, out double RXTimeDouble))
            {
                var PRTime = 10 * Convert.ToInt32(Math.Round(RXTimeDouble / 10, 1));
                var TRTime = 40 * Convert.ToInt32(Math.Round(RXTimeDouble / 10, 1));
                _PRTime = PRTime;
                _TRTime = TRTime;
            }

            return new CommandResponse(_PRTime.ToString());
        }

        /// <summary>
        /// Sets TI by itself, using the same rounding to a multiple of 10 as TR.
        /// </summary>
        private CommandResponse TemperatureTimeIntegrationTime(CommandRequest request)
        {
            if (CommandRequest.IsEnableWrite && double.TryParse(request.Param, out double RXTimeDouble))
            {
                _TITime = 10 * Convert.ToInt32(Math.Round(RXTimeDouble / 10, 1));
            }

            return new CommandResponse(_TITime.ToString());
        }

        /// <summary>
        /// Writing PI copies the same rounded value into TI, so PI followed by TI lets TI differ,
        /// while TI followed by PI leaves them equal.
        /// </summary>
        private CommandResponse PressureTimeIntegrationTime(CommandRequest request)
        {
            int rounded;
            if (CommandRequest.IsEnableWrite && double.TryParse(request.Param, out double RXTimeDouble))
            {
                rounded = 10 * Convert.ToInt32(Math.Round(RXTimeDouble/10, 1));
                _PITime = rounded;
                _TITime = rounded;
            }

            return new CommandResponse(_PITime.ToString());
        }

        /// <summary>
        /// The timer is built only once, and its handler captures the request given at that time;
        /// later calls just restart it, so frames keep using the addresses of the request that
        /// created the timer.
        /// </summary>
        private static void InitContinuousTimer(CommandRequest request)
        {
            if (_ContinuousSendTimer == null)
            {
                // Fires every 1000 ms and repeats until stopped.
                _ContinuousSendTimer = new System.Timers.Timer(1000);
                _ContinuousSendTimer.AutoReset = true;
                _ContinuousSendTimer.Enabled = true;
                _ContinuousSendTimer.Elapsed -= new ElapsedEventHandler((s, e) => ContinuousSendCallback(s, e, request));
                _ContinuousSendTimer.Elapsed += new ElapsedEventHandler((s, e) => ContinuousSendCallback(s, e, request));
            }
             _ContinuousSendTimer.Start();
        }

        /// <summary>
        /// Continuous commands only switch the mode and start the timer; they send no direct reply,
        /// and every reading goes out through the timer callback.
        /// </summary>
        private static CommandResponse ContinuousMeasureTemperatureValue(CommandRequest request)
        {
            _CSMode = ContinuousSendMode.TemperatureValue;
            InitContinuousTimer(request);

            return CommandResponse.NoResponse;
            
        }

        private static CommandResponse ContinuousMeasureTemperaturePeriod(CommandRequest request)
        {
            _CSMode = ContinuousSendMode.TemperaturePeriod;
            InitContinuousTimer(request);

            return CommandResponse.NoResponse;
        }

        /// <summary>
        /// Stores an integer for PS and echoes it; a write that does not parse leaves the old
        /// value.
        /// </summary>
        private CommandResponse TemperatrueMeasureInterval(CommandRequest request)
        {
            if (CommandRequest.IsEnableWrite && int.TryParse(request.Param, out int interval))
            {
                _PSInterval = interval;


            }

            return new CommandResponse(_PSInterval.ToString());

        }

        /// <summary>
        /// Sets the same mode and timer rate as P4, so high speed output is sent at the same
        /// one-second interval.
        /// </summary>
        private static CommandResponse ContinuousMeasurePressureValueHSpeed(CommandRequest request)
        {
            _CSMode = ContinuousSendMode.PressureValue;
            InitContinuousTimer(request);


            return CommandResponse.NoResponse;
        }

        private static CommandResponse ContinuousMeasurePressureValue(CommandRequest request)
        {
            _CSMode = ContinuousSendMode.PressureValue;
            InitContinuousTimer(request);


            return CommandResponse.NoResponse;
        }

        private static CommandResponse ContinuousMeasurePressurePeriod(CommandRequest request)
        {
            _CSMode = ContinuousSendMode.PressurePeriod;
            InitContinuousTimer(request);


            return CommandResponse.NoResponse;
        }

        /// <summary>
        /// Clears the whole command collection of the given PSI, not only the entries added by
        /// Initialize.
        /// </summary>
        public void UnInitialize(PSI psi)
        {
            psi.Commands.Clear();
        }

        /// <summary>
        /// Replies with the user unit label from the configuration. A write replaces the label in
        /// slot 0 of PRESSURE_UNITS, so readings in unit ID -1 show the new label, and stores it
        /// while keeping the configured factor. If the configuration read fails, both read and
        /// write are skipped and the reply is empty.
        /// </summary>
        private CommandResponse SetUnitsLabel(CommandRequest request)
        {
            string result = string.Empty;
            (int, double, string) ConfigTuple1 = default;
            if (NngCommonCommand.GetUserUnit1Config(out ConfigTuple1))
            {
                result = ConfigTuple1.Item3;
                if (CommandRequest.IsEnableWrite && !string.IsNullOrEmpty(request.Param))
                {
                    PRESSURE_UNITS[0] = new Tuple<int, string>(-1, request.Param);
                    NngCommonCommand.SetUserUnit1Config(ConfigTuple1.Item2, request.Param);
                    result = PRESSURE_UNITS[0].Item2;
                }
            }
            return new CommandResponse(result);

        }

        /// <summary>
        /// DL=1 turns on the fixed signed number format in FixedFiledFormat; any byte value is
        /// accepted and stored.
        /// </summary>
        private CommandResponse SetDataFormat(CommandRequest request)
        {
            if (CommandRequest.IsEnableWrite && byte.TryParse(request.Param, out var DLconfig))
            {
                _DLConfig = DLconfig;
            }

            var result = _DLConfig.ToString();
            return new CommandResponse(result);
        }

        /// <summary>
        /// ZI=1 adds a "T" after pressure readings while the first channel's tare is enabled.
        /// </summary>
        private CommandResponse SetTaringIndication(CommandRequest request)
        {
            if (CommandRequest.IsEnableWrite && byte.TryParse(request.Param, out var ZIConfig))
            {
                _ZIConfig = ZIConfig;
            }

            var result = _ZIConfig.ToString();
            return new CommandResponse(result);
        }

        /// <summary>
        /// SU=1 puts "_" in front of every reading and, together with US=1, between the value and
        /// the unit label.
        /// </summary>
        private CommandResponse SetUnderScoreSeparator(CommandRequest request)
        {
            if (CommandRequest.IsEnableWrite && byte.TryParse(request.Param, out var SUConfig))
            {
                _SUConfig = SUConfig;
            }

            var result = _SUConfig.ToString();
            return new CommandResponse(result);

        }

        /// <summary>
        /// US=1 appends the unit label to pressure and temperature readings.
        /// </summary>
        private CommandResponse SetUnitsSuffix(CommandRequest request)
        {
            if (CommandRequest.IsEnableWrite && byte.TryParse(request.Param, out var USConfig))
            {
                _USConfig = USConfig;
            }

            var result = _USConfig.ToString();
            return new CommandResponse(result);

        }

        private CommandResponse SetOverPressureAlarm(CommandRequest request)
        {
            if (CommandRequest.IsEnableWrite && int.TryParse(request.Param, out var OPAlarm))
            {
                _OPAlarm = OPAlarm;
            }

            var result = _OPAlarm.ToString();
            return new CommandResponse(result);
        }

        /// <summary>
        /// Reports the lock as "1" or "0"; only 0 and 1 are accepted when writing, and other values
        /// leave it unchanged and report the old state.
        /// </summary>
        private CommandResponse SetTareLock(CommandRequest request)
        {
            string result = _ZLTareLocked ? "1" : "0";
            if (CommandRequest.IsEnableWrite && byte.TryParse(request.Param, out var ZLParam))
            {
                if (ZLParam >= 0 && ZLParam <= 1)
                {
                    _ZLTareLocked = ZLParam == 0 ? false : true;
                    result = ZLParam.ToString();
                }
            }

            return new CommandResponse(result.ToString());
        }

        /// <summary>
        /// Reads the first channel's current tare value. A write is refused while the tare is
        /// locked; otherwise it keeps the parsed number in _ZV and sends it to channel "1", keeping
        /// the channel's enable state and last field.
        /// </summary>
        private CommandResponse SetTareValue(CommandRequest request)
        {
            string result = string.Empty;
            if (NngCommonCommand.GetOnlineChannelTare(out var values))
            {
                if (values.Count > 0)
                {
                    result = values[0].Item3;
                }
            }
            if (CommandRequest.IsEnableWrite && double.TryParse(request.Param, out var ZVParam) && !_ZLTareLocked)
            {
                _ZV = ZVParam.ToString();
                NngCommonCommand.SetOnlineChannelTare("1", values[0].Item2, _ZV, values[0].Item4);
                result = ZVParam.ToString();
            }
            return new CommandResponse(result);
        }

        /// <summary>
        /// On read, reports "2" when the first channel's tare is enabled and "0" otherwise. Writes
        /// accept only 0 to 2 and are ignored while locked.
        /// </summary>
        private CommandResponse SetTareEnable(CommandRequest request)
        {
            string result = string.Empty;
            if (NngCommonCommand.GetOnlineChannelTare(out var values))
            {
                if (values.Count > 0)
                {
                    result = values[0].Item2 == "1" ? "2" : "0";
                 }
            }
            if (CommandRequest.IsEnableWrite && int.TryParse(request.Param, out var ZSParam) && !_ZLTareLocked)
            {
                if (ZSParam >= 0 && ZSParam <= 2)
                {
                    string state = string.Empty;
                    // ZS=1 only captures the current pressure reading into _ZV; the channel is not
                    // changed until a later ZS=2 applies it.
                    if (ZSParam == 1)
                    {
                        _ZV = GetMeasurePressureValue();
                    }
                    else
                    {
                        if (ZSParam == 2)
                            state = "1";
                        else if (ZSParam == 0)
                            state = "0";
                        // ZS=2 enables tare using the captured _ZV, while ZS=0 disables it and
                        // writes back the channel's existing tare value.
                        string pV = ZSParam == 2 ? _ZV : values[0].Item3;
                        NngCommonCommand.SetOnlineChannelTare("1", state, pV, values[0].Item4);

                    }
                    result = ZSParam.ToString();
                }
            }
            return new CommandResponse(result);
        }

        /// <summary>
        /// Reports the temperature unit from the configuration; a write sends any parsed integer as
        /// the new unit ID without checking it.
        /// </summary>
        private CommandResponse SetTUnits(CommandRequest request)
        {
            string result = string.Empty;
            if (NngCommonCommand.GetTemUnitConfig(out var units))
            {
                result = units.ToString();
            }
            if (CommandRequest.IsEnableWrite && int.TryParse(request.Param, out var unitID))
            {
                NngCommonCommand.SetTemUnitConfig(unitID);
                result = unitID.ToString();
            }
            return new CommandResponse(result);
        }

        /// <summary>
        /// Reads and writes the numeric factor of the user unit, keeping its label; if the
        /// configuration read fails, the label written is empty.
        /// </summary>
        private CommandResponse SetUserDefinePUnits(CommandRequest request)
        {
            var result = string.Empty;
            var _label = string.Empty;
            (int, double, string) user1Config = default;
            if (NngCommonCommand.GetUserUnit1Config(out user1Config))
            {
                _label = user1Config.Item3;
                result = user1Config.Item2.ToString();
            }
            if (CommandRequest.IsEnableWrite && double.TryParse(request.Param, out var value))
            {
                NngCommonCommand.SetUserUnit1Config(value, _label);
                result = value.ToString();
            }
            return new CommandResponse(result);

        }

        /// <summary>
        /// Reports the position in PRESSURE_UNITS of channel "1"'s unit ID: ID 1141 replies "1",
        /// and an ID not in the table gives an empty reply. A write accepts an index from 0 to 8
        /// and sets the channel unit to that entry's ID, so index 0 sends -1.
        /// </summary>
        private CommandResponse SetPUnits(CommandRequest request)
        {
            var result = string.Empty;
            if (NngCommonCommand.GetOnlineChannelUnit(out var array))
            {
                if (array.Count > 0)
                {
                    var pUnitString = array.Where(o => o.Item1 == "1").FirstOrDefault().Item2;
                    var pUnitID = int.Parse(pUnitString);
                    var index = FindUnitByUnitID(pUnitID);
                    result = index != -1 ? index.ToString() : "";
                }
            }

            if (CommandRequest.IsEnableWrite && int.TryParse(request.Param, out var iParam)
                && iParam >= 0 && iParam < PRESSURE_UNITS.Length)
            {
                string UnitID = PRESSURE_UNITS[iParam].Item1.ToString();
                result = iParam.ToString();

                NngCommonCommand.SetOnlineChannelUnit("1", UnitID);
            }
            return new CommandResponse(result);
        }

        /// <summary>
        /// Stores MD only for values 0 to 3 and always replies with the current value.
        /// </summary>
        private CommandResponse SetOutputModel(CommandRequest request)
        {
            if (CommandRequest.IsEnableWrite && byte.TryParse(request.Param, out var MDOutput))
            {
                if (MDOutput >= 0 && MDOutput <= 3)
                {
                    _MDOutput = MDOutput;
                }
            }
            return new CommandResponse(_MDOutput.ToString());
        }

        /// <summary>
        /// Sets the static flag that every setter in this class checks. Nothing in this class sets
        /// it back to false, so all later writes are allowed once EW has run.
        /// </summary>
        private CommandResponse EnableWrite(CommandRequest request)
        {
            CommandRequest.IsEnableWrite = true;
            return CommandResponse.NoResponse;
        }

        /// <summary>
        /// Set by hold commands and cleared by DB; nothing else in this class reads it.
        /// </summary>
        private bool _IsHoldMeasurement = false;



        /// <summary>
        /// Snapshot stored by P5, P6, Q5 or Q6. DB returns it without clearing it, so repeated DB
        /// calls return the same value until another hold.
        /// </summary>
        private string _HoldDumpBuffer = string.Empty;

        private CommandResponse SendDumpBuffer(CommandRequest request)
        {
            _IsHoldMeasurement = false;
            return new CommandResponse(_HoldDumpBuffer);
        }

        private CommandResponse HoldMeasureTemperatureValue(CommandRequest request)
        {
            _IsHoldMeasurement = true;
            _HoldDumpBuffer = GetMeasureTemperatrueValue();
            return CommandResponse.NoResponse;
        }

        private CommandResponse HoldMeasureTemperaturePeriod(CommandRequest request)
        {
            _IsHoldMeasurement = true;
            _HoldDumpBuffer = _MeasureTemperatruePeriod.ToString();
            return CommandResponse.NoResponse;
        }

        private CommandResponse HoldMeasurePressureValue(CommandRequest request)
        {
            _IsHoldMeasurement = true;
            _HoldDumpBuffer = GetMeasurePressureValue();
            return CommandResponse.NoResponse;
        }

        private CommandResponse HoldMeasurePressurePeriod(CommandRequest request)
        {
            _IsHoldMeasurement = true;
            _HoldDumpBuffer = _MeasurePressurePeriod.ToString();

            return CommandResponse.NoResponse;
        }

        private CommandResponse MeasureTemperatureValue(CommandRequest request)
        {
            string result = GetMeasureTemperatrueValue();

            return new CommandResponse(result);
        }

        private CommandResponse MeasureTemperaturePeriod(CommandRequest request)
        {
            return new CommandResponse(_MeasureTemperatruePeriod.ToString());
        }

        private CommandResponse MeasurePressureValue(CommandRequest request)
        {
            string result = GetMeasurePressureValue();

            return new CommandResponse(result);

        }

        private CommandResponse MeasurePressurePeriod(CommandRequest request)
        {
            return new CommandResponse(_MeasurePressurePeriod.ToString());
        }

        /// <summary>
        /// Builds the pressure reading from the channel "1" entry: an optional "_" prefix, the
        /// value, an optional "T" for an active tare, then the separator and unit label when US=1.
        /// With SU=1, US=1, ZI=1, tare on, unit 1141 and value "12.5", the result is "_12.5T_psi".
        /// Returns "---" when the query fails or channel "1" is absent.
        /// </summary>
        private static string GetMeasurePressureValue()
        {
            string result = "---";
            var _v = string.Empty;
            if (NngCommonCommand.GetOnlineChannelPV(out var values) && values.Count > 0)
            {
                var item = values.Where(o => o.Item1.Equals("1")).FirstOrDefault();
                // FirstOrDefault on a tuple yields null fields when nothing matches, so a null
                // Item1 means channel "1" was not found.
                if (item.Item1 != null)
                {
                    int unitID = int.Parse(item.Item3.Trim().ToString());
                    Tuple<int, string> m = PRESSURE_UNITS.Where(O => O.Item1 == unitID).FirstOrDefault();
                    // A unit ID not in the table leaves the label empty.
                    if (m != null)
                    {
                        _v = m.Item2;
                    }
                    string _USConfigStr = _USConfig == 1 ? _v : string.Empty;
                    string _SUConfigStr = _USConfig == 1 ? UnderScoreSuffix : string.Empty;
                    string _ZIConfigStr = _ZIConfig == 1 && IsPressureChannelTareEnable() ? "T" : string.Empty;
                    string pV = FixedFiledFormat(item.Item2.Trim());
                    result = $"{UnderScoreSuffix}{pV}{_ZIConfigStr}{_SUConfigStr}{_USConfigStr}";
                }
            }
            return result;
        }

        /// <summary>
        /// Same as the pressure format, but uses channel "3" and finds its unit name through Units,
        /// and never adds the tare marker. It needs more than two channel entries before searching;
        /// otherwise it returns "---".
        /// </summary>
        private static string GetMeasureTemperatrueValue()
        {
            string result = "---";
            if (NngCommonCommand.GetOnlineChannelPV(out var values) && values.Count > 2)
            {
                var item = values.Where(o => o.Item1.Equals("3")).FirstOrDefault();
                if (item.Item1 != null)
                {
                    var tempString = string.Empty;
                    Unit u = Units.GetUnitById(int.Parse(item.Item3));
                    if (u != null)
                    {
                        tempString = _USConfig == 1 ? u.Name : string.Empty;
                    }
                    string _USConfigStr = _USConfig == 1 ? tempString : string.Empty;
                    string _SUConfigStr = _USConfig == 1 ? UnderScoreSuffix : string.Empty;
                    string _ZIConfigStr = _ZIConfig == 1 && IsPressureChannelTareEnable() ? "T" : string.Empty;
                    string pV = FixedFiledFormat(item.Item2.Trim());
                    result = $"{UnderScoreSuffix}{pV}{_SUConfigStr}{tempString}";
                }
            }
            return result;
        }

        /// <summary>
        /// True only when the first tare entry's enable field is "1"; a failed query or no entries
        /// gives false.
        /// </summary>
        private static bool IsPressureChannelTareEnable()
        {
            bool result = false;
            if (NngCommonCommand.GetOnlineChannelTare(out var values))
            {
                if (values.Count > 0)
                {
                    result = values[0].Item2 == "1" ? true : false;
                }
            }
            return result;
        }
        /// <summary>
        /// With DL=1, a value that parses in invariant culture is shown with eight decimals and a
        /// "+" sign when it is zero or positive: "12.5" becomes "+12.50000000" and "-3.2" becomes
        /// "-3.20000000". Otherwise the text passes through unchanged.
        /// </summary>
        private static string FixedFiledFormat(string valueStr)
        {
            string result = valueStr;
            if (!string.IsNullOrEmpty(valueStr) && double.TryParse(valueStr, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value) && _DLConfig == 1)
            {
                string headSign = value >= 0 ? "+" : "";
                result = headSign + value.ToString("0.00000000", System.Globalization.CultureInfo.InvariantCulture).PadLeft(10);
            }
            return result;
        }
        /// <summary>
        /// Linear search that returns the first index whose ID matches, or -1; for example 1137
        /// returns 3.
        /// </summary>
        internal int FindUnitByUnitID(int unitID)
        {
            int result = -1;
            for (int i = 0; i < PRESSURE_UNITS.Length; i++)
            {
                if (PRESSURE_UNITS[i].Item1 == unitID)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }
    }
}
