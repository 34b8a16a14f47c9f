/*
 * Wraps remote device queries and settings in static methods that return a success flag and hand
 * data back through out parameters. Requests go out by two routes. Execute sends an
 * NngRemoteRequest: a command plus string parameters, answered by a flat list of strings in
 * ResponseData. Other methods call NngClient.Entity.ReqSendAndyRecv with a MethodName and read a
 * typed model through GetNngModel. Many setters read the current model, change one field and send
 * the whole model back. A few methods work only locally, on the clock, the OS version, files on
 * disk or a settings file.
 */
using ZALVOTRA.Common;
using ZALVOTRA.ConfigCenter;
using ZALVOTRA.NngComm.BusinessModel;
using ZALVOTRA.NngComm.BusinessModel.Calibration;
using ZALVOTRA.NngComm.BusinessModel.Module;
using ZALVOTRA.NngComm.BusinessModel.Remote;
using ZALVOTRA.NngComm.BusinessModel.SetUp;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.Remot.Nng;
using NngInteractiveFramework;
using System.Diagnostics;
using System.Text;
using Obdalio.Core;

namespace ZALVOTRA.Remote.Nng
{
    /// <summary>
    /// Has no fields, so the only state it touches is NngClient.Entity and NngModelDefine.Entity.
    /// Methods can be called in any order, except that the read-modify-write setters depend on the
    /// device answering their own read first.
    /// </summary>
    public class NngCommonCommand
    {
        /// <summary>
        /// On success, result is the reply's own ResponseData list rather than a copy. On failure
        /// it stays an empty list.
        /// </summary>
        public static bool GetOnlineChannel(out List<string> result)
        {
            result = new();
            NngRemoteRequest request = new(NngRemoteCommand.GetOLChannel);

            // Execute turns any exception into a reply with IsOK false, so this path reports
            // transport failures as false rather than throwing.
            var reply = Execute(request);
            if (reply.IsOK)
            {
                result = reply.ResponseData;
                return true;
            }
            return false;

        }

        /// <summary>
        /// ResponseData is a flat list read in groups of three: channel, range, unit. For example,
        /// six entries give two tuples.
        /// </summary>
        public static bool GetOnlineChannelPV(out List<(string channel, string range, string unit)> result)
        {
            result = new();
            NngRemoteRequest request = new(NngRemoteCommand.GetOLChannelPV);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                int total = 3;
                // Integer division drops an incomplete trailing group. With seven entries the loop
                // runs twice and the seventh entry is ignored.
                for (int i = 0; i < reply.ResponseData.Count / total; i++)
                {
                    (string channel, string range, string unit) item;
                    item.channel = reply.ResponseData[i * total];
                    item.range = reply.ResponseData[i * total + 1];
                    item.unit = reply.ResponseData[i * total + 2];
                    result.Add(item);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each record is a channel entry, two more entries, a count at offset 3, then count groups
        /// of three. Records follow one another in the same flat list.
        /// </summary>
        public static bool GetOnlineChannelAllValue(out List<(string channel, List<string> value)> result)
        {
            result = new();
            NngRemoteRequest request = new(NngRemoteCommand.GetOLChannel_AllValue);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                // strList is the same list object as reply.ResponseData, so the RemoveRange below
                // consumes the reply as it parses.
                var strList = reply.ResponseData;

                // Parsing stops once three or fewer entries remain. Such a remainder is ignored
                // and the method still returns true.
                while (strList.Count > 3)
                {
                    // A non-numeric count returns false, but result keeps the records already
                    // parsed before the bad one.
                    if (!int.TryParse(strList[3], out int count))
                    {
                        return false;
                    }
                    // A record takes count*3+4 entries. With count 2 it needs 10, so a list of 9
                    // returns false.
                    if (strList.Count < count * 3 + 4)
                    {
                        return false;
                    }
                    (string channel, List<string> value) item;
                    item.channel = strList[0];
                    // The value list holds everything after the channel, including the count
                    // entry. For count 2 that is 9 entries.
                    item.value = strList.GetRange(1, count * 3 + 3);
                    result.Add(item);
                    // Removing the whole record, channel included, puts the next record's channel
                    // at index 0.
                    strList.RemoveRange(0, count * 3 + 4);
                }
                return true;
            }
            return false;

        }

        /// <summary>
        /// Reads channel and resolution index pairs. An odd trailing entry is dropped by the
        /// integer division.
        /// </summary>
        public static bool GetOnlineChannelResolution(out List<(string channel, string resolutionIndex)> result)
        {
            result = new();
            NngRemoteRequest request = new(NngRemoteCommand.GetOLChannel_Resolution);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                int total = 2;
                for (int i = 0; i < reply.ResponseData.Count / total; i++)
                {
                    (string channel, string resolutionIndex) item;
                    item.channel = reply.ResponseData[i * total];
                    item.resolutionIndex = reply.ResponseData[i * total + 1];
                    result.Add(item);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parameters go out in the order channel, resolution. The device reply only decides the
        /// returned flag.
        /// </summary>
        public static bool SetOnlineChannelResolution(string channelNumber, string resolution)
        {
            NngRemoteRequest request = new(NngRemoteCommand.SetOLChannel_Resolution);
            request.CommandParameter.Add(channelNumber);
            request.CommandParameter.Add(resolution);

            var reply = Execute(request);
            if (reply.IsOK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads channel and unit pairs, using the same pairing as the resolution reader.
        /// </summary>
        public static bool GetOnlineChannelUnit(out List<(string channel, string unit)> result)
        {
            result = new();
            NngRemoteRequest request = new(NngRemoteCommand.GetOLChannel_Unit);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                int total = 2;
                for (int i = 0; i < reply.ResponseData.Count / total; i++)
                {
                    (string channel, string unit) item;
                    item.channel = reply.ResponseData[i * total];
                    item.unit = reply.ResponseData[i * total + 1];
                    result.Add(item);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends channel then unit. The return value mirrors reply.IsOK only.
        /// </summary>
        public static bool SetOnlineChannelUnit(string channelNumber, string unit)
        {
            NngRemoteRequest request = new(NngRemoteCommand.SetOLChannel_Unit);
            request.CommandParameter.Add(channelNumber);
            request.CommandParameter.Add(unit);

            var reply = Execute(request);
            if (reply.IsOK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each filter record is five entries in order: channel, enable, type, factor, time.
        /// </summary>
        public static bool GetOnlineChannelFilter(out List<(string channel, string enable, string type, string factor, string time)> result)
        {
            result = new();
            NngRemoteRequest request = new(NngRemoteCommand.GetOLChannel_Filter);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                int total = 5;
                for (int i = 0; i < reply.ResponseData.Count / total; i++)
                {
                    (string channel, string enable, string type, string factor, string time) item;
                    item.channel = reply.ResponseData[i * total];
                    item.enable = reply.ResponseData[i * total + 1];
                    item.type = reply.ResponseData[i * total + 2];
                    item.factor = reply.ResponseData[i * total + 3];
                    item.time = reply.ResponseData[i * total + 4];
                    result.Add(item);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The parameter order matches the field order that GetOnlineChannelFilter reads back.
        /// </summary>
        public static bool SetOnlineChannelFilter(string channelNumber, string enable, string filterType, string filterFactor, string filterTime)
        {
            NngRemoteRequest request = new(NngRemoteCommand.SetOLChannel_Filter);
            request.CommandParameter.Add(channelNumber);
            request.CommandParameter.Add(enable);
            request.CommandParameter.Add(filterType);
            request.CommandParameter.Add(filterFactor);
            request.CommandParameter.Add(filterTime);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each stability record spans six entries. The percent flag comes before both the percent
        /// value and the absolute value.
        /// </summary>
        public static bool GetOnlineChannelStability(out List<(string channel, string enable, string isStabilityValueInPercent, string stabilityValueInPercent,
            string stabilityValue, string stabilityTime)> result)
        {
            result = new();
            NngRemoteRequest request = new(NngRemoteCommand.GetOLChannel_Stability);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                int total = 6;
                for (int i = 0; i < reply.ResponseData.Count / total; i++)
                {
                    (string channel, string enable, string isStabilityValueInPercent, string stabilityValueInPercent, string stabilityValue, string stabilityTime) item;
                    item.channel = reply.ResponseData[i * total];
                    item.enable = reply.ResponseData[i * total + 1];
                    item.isStabilityValueInPercent = reply.ResponseData[i * total + 2];
                    item.stabilityValueInPercent = reply.ResponseData[i * total + 3];
                    item.stabilityValue = reply.ResponseData[i * total + 4];
                    item.stabilityTime = reply.ResponseData[i * total + 5];
                    result.Add(item);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the six stability fields in the same order that GetOnlineChannelStability reads
        /// them.
        /// </summary>
        public static bool SetOnlineChannelStability(string channelNumber, string enable, string isStabilityValueInPercent, string stabilityValueInPercent,
            string stabilityValue, string stabilityTime)
        {
            NngRemoteRequest request = new(NngRemoteCommand.SetOLChannel_Stability);
            request.CommandParameter.Add(channelNumber);
            request.CommandParameter.Add(enable);
            request.CommandParameter.Add(isStabilityValueInPercent);
            request.CommandParameter.Add(stabilityValueInPercent);
            request.CommandParameter.Add(stabilityValue);
            request.CommandParameter.Add(stabilityTime);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each tare record is four entries: channel, enable, tare value, tare unit.
        /// </summary>
        public static bool GetOnlineChannelTare(out List<(string channel, string enable, string tareValue, string tareUnit)> result)
        {
            result = new();
            NngRemoteRequest request = new(NngRemoteCommand.GetOLChannel_Tare);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                int total = 4;
                for (int i = 0; i < reply.ResponseData.Count / total; i++)
                {
                    (string channel, string enable, string tareValue, string tareUnit) item;
                    item.channel = reply.ResponseData[i * total];
                    item.enable = reply.ResponseData[i * total + 1];
                    item.tareValue = reply.ResponseData[i * total + 2];
                    item.tareUnit = reply.ResponseData[i * total + 3];
                    result.Add(item);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The parameter order matches the tare record layout read above.
        /// </summary>
        public static bool SetOnlineChannelTare(string channelNumber, string enable, string tareValue, string tareUnit)
        {
            NngRemoteRequest request = new(NngRemoteCommand.SetOLChannel_Tare);
            request.CommandParameter.Add(channelNumber);
            request.CommandParameter.Add(enable);
            request.CommandParameter.Add(tareValue);
            request.CommandParameter.Add(tareUnit);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each height-correction record is seven entries, ending with the temperature value.
        /// </summary>
        public static bool GetOnlineChannelPressureHCorrection(out List<(string channel, string enable, string unitsType, string height,
            string density, string gravity, string temeratureValue)> result)
        {
            result = new();
            NngRemoteRequest request = new(NngRemoteCommand.GetOLChannel_PressureHeightCorrection);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                int total = 7;
                for (int i = 0; i < reply.ResponseData.Count / total; i++)
                {
                    (string channel, string enable, string unitsType, string height, string density, string gravity, string temeratureValue) item;
                    item.channel = reply.ResponseData[i * total];
                    item.enable = reply.ResponseData[i * total + 1];
                    item.unitsType = reply.ResponseData[i * total + 2];
                    item.height = reply.ResponseData[i * total + 3];
                    item.density = reply.ResponseData[i * total + 4];
                    item.gravity = reply.ResponseData[i * total + 5];
                    item.temeratureValue = reply.ResponseData[i * total + 6];
                    result.Add(item);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The seven parameters are appended in the same order as the seven-entry record read by
        /// the getter.
        /// </summary>
        public static bool SetOnlineChannelPressureHCorrection(string channelNumber, string enable, string unitsType, string height,
            string density, string gravity, string temperatureValuee)
        {
            NngRemoteRequest request = new(NngRemoteCommand.SetOLChannel_PressureHeightCorrection);
            request.CommandParameter.Add(channelNumber);
            request.CommandParameter.Add(enable);
            request.CommandParameter.Add(unitsType);
            request.CommandParameter.Add(height);
            request.CommandParameter.Add(density);
            request.CommandParameter.Add(gravity);
            request.CommandParameter.Add(temperatureValuee);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads channel and module type pairs through the module-type command.
        /// </summary>
        public static bool GetOnlineChannelModuleCategory(out List<(string channel, string type)> result)
        {
            result = new();
            NngRemoteRequest request = new(NngRemoteCommand.GetOLChannel_ModuleType);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                int total = 2;
                for (int i = 0; i < reply.ResponseData.Count / total; i++)
                {
                    (string channel, string type) item;
                    item.channel = reply.ResponseData[i * total];
                    item.type = reply.ResponseData[i * total + 1];
                    result.Add(item);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each record is a channel entry, three more entries, a count at offset 4, then count
        /// groups of four. A record is count*4+5 entries long.
        /// </summary>
        public static bool GetOnlineChannelInfo(out List<(string channel, List<string> info)> result)
        {
            result = new();
            NngRemoteRequest request = new(NngRemoteCommand.GetOLChannel_ChannelInfo);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                var strList = reply.ResponseData;

                // Parsing stops when four or fewer entries remain, and such leftovers are ignored.
                while (strList.Count > 4)
                {
                    if (!int.TryParse(strList[4], out int count))
                    {
                        return false;
                    }
                    // With count 1 a record needs 9 entries. A shorter list ends parsing with
                    // false while keeping earlier records in result.
                    if (strList.Count < count * 4 + 5)
                    {
                        return false;
                    }
                    (string channel, List<string> value) item;
                    item.channel = strList[0];
                    // The tuple is declared with a field named value but converts to the info
                    // element of the result type by position.
                    item.value = strList.GetRange(1, count * 4 + 4);
                    result.Add(item);
                    // The list is reply.ResponseData itself, so parsing empties the reply in
                    // place.
                    strList.RemoveRange(0, count * 4 + 5);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the same channel-info command as GetOnlineChannelInfo but builds ChannelInfo
        /// objects with parsed ranges. Unlike that method, it returns false when the reply has
        /// three or fewer entries.
        /// </summary>
        public static bool GetModuleChannelInfo(out List<ChannelInfo> channels)
        {
            channels = new();
            NngRemoteRequest request = new(NngRemoteCommand.GetOLChannel_ChannelInfo);
            var reply = Execute(request);
            if (reply.IsOK&&reply.ResponseData.Count>3)
            {
                var strList = reply.ResponseData;

                while (strList.Count > 3)
                {
                    ChannelInfo channel = new();
                    // Offsets 1 to 3 hold the serial number, version and ID, and offset 4 holds
                    // the range count.
                    channel.ChannelNumber = strList[0];
                    channel.SN = strList[1];
                    channel.Version = strList[2];
                    channel.ID = strList[3];
                    if (!int.TryParse(strList[4], out int count))
                    {
                        return false;
                    }
                    channel.RangeCount = count;
                    // With count 2 a record needs 13 entries: the five header entries plus two
                    // groups of four.
                    if (strList.Count < count * 4 + 5)
                    {
                        return false;
                    }
    
                    // Range i sits at offsets 5+i*4 through 8+i*4. For i 1 that is entries 9 to
                    // 12, read as lower value, upper value, unit id and accuracy.
                    for (int i=0;i<count;i++)
                    {
                        ChannelRangeInfo rangeInfo = new();
                        rangeInfo.Index = i;
                        // double.Parse and int.Parse throw on malformed text. The range values
                        // are read with the invariant culture, which matches the device's decimal point.
                        // Unlike the count, they are not checked with TryParse.
                        rangeInfo.Lrv = double.Parse(strList[5 + i * 4], System.Globalization.CultureInfo.InvariantCulture);
                        rangeInfo.Urv = double.Parse(strList[6 + i * 4], System.Globalization.CultureInfo.InvariantCulture);
                        // The unit text is null when the id matches no known unit. The raw id is
                        // still stored on the next line.
                        rangeInfo.UnitText = Units.GetUnitById(int.Parse(strList[7 + i * 4]))?.CommunicationName;
                        rangeInfo.UnitId = int.Parse(strList[7 + i * 4]);
                        rangeInfo.Accuracy = strList[8 + i * 4];
                        channel.RangeInfos.Add(rangeInfo);
                    }
                    channels.Add(channel);

                    // Drops the record just parsed so the next channel begins at index 0.
                    strList.RemoveRange(0, count * 4 + 5);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the channel number as text and returns the reply entries unparsed.
        /// </summary>
        public static bool GetChannelMeasureInfo(int channel, out List<string> result)
        {
            result = new();

            NngRemoteRequest request = new(NngRemoteCommand.GetOLChannel_MeasurementInformation);
            request.CommandParameter.Add(channel.ToString());

            var reply = Execute(request);
            if (reply.IsOK)
            {
                // Copies the entries into a new list, so later changes to result do not touch the
                // reply.
                result = new(reply.ResponseData);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each record is a channel entry, a count at offset 1, then count entries. A record is
        /// count+2 entries long.
        /// </summary>
        public static bool GetOnlineChannelSupplementConfig(out List<(string channel, List<string> info)> result)
        {

            result = new();
            NngRemoteRequest request = new(NngRemoteCommand.GetOLChannel_SupplementConfig);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                var strList = reply.ResponseData;

                while (strList.Count > 0)
                {
                    if (!int.TryParse(strList[1], out int count))
                    {
                        return false;
                    }
                    // With count 3 a record needs 5 entries. A shorter list returns false and
                    // keeps earlier records.
                    if (strList.Count < count + 2)
                    {
                        return false;
                    }
                    (string channel, List<string> value) item;
                    item.channel = strList[0];
                    // The value list keeps the count entry first, followed by the count data
                    // entries.
                    item.value = strList.GetRange(1, count + 1);
                    result.Add(item);
                    strList.RemoveRange(0, count + 2);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the channel followed by every supplementInfo entry in list order. No count entry
        /// is added here.
        /// </summary>
        public static bool SetOnlineChannelSupplementConfig(string channelNumber, List<string> supplementInfo)
        {

            NngRemoteRequest request = new(NngRemoteCommand.SetOLChannel_SupplementConfig);
            request.CommandParameter.Add(channelNumber);
            foreach (var item in supplementInfo)
            {
                request.CommandParameter.Add(item);
            }
            var reply = Execute(request);
            if (reply.IsOK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the first entry of the custom pressure unit list and reports it as an id, a factor
        /// in psi and a name. Later entries are ignored.
        /// </summary>
        public static bool GetUserUnit1Config(out (int id,double factor,string unitName) userUnit)
        {
            // Before the reply is read, the unit name stays at its default while id and factor are
            // 0.
            userUnit = new() {id=0,factor=0};
            var userUnitList = NngClient.Entity.ReqSendAndyRecv(MethodName.GetCustomPressurUnitList).GetNngModel<NngCustomPressureUnitList>();
            if (userUnitList != null && userUnitList.List.Count > 0)
            {
                var unit = userUnitList.List[0];
                userUnit.id = unit.Id;
                // The factor is the reference factor per one user unit. RefFactor 5 and Factor 2
                // give 2.5, expressed in the unit named by RefId.
                var factor = (userUnitList.List[0].RefFactor / userUnitList.List[0].Factor);
                PressureUnit pressureUnit = Units.GetUnitById(unit.RefId) as PressureUnit;
                // Converts that value from the reference unit to psi. When the reference unit is
                // already psi, the value stays as it is.
                userUnit.factor = Units.Convert(factor, pressureUnit, PressureUnit.psi);
                userUnit.unitName = unit.Name;
                return true;
            }
             
            return false;
        }

        /// <summary>
        /// Overwrites the first custom unit with a definition based on psi. It returns false
        /// without sending anything when the list is empty or cannot be read.
        /// </summary>
        public static bool SetUserUnit1Config(double factor,string name)
        {
            // Starts with IsOK false so the method can report failure when no set request is sent.
            NngReplyMsg replyMsg = new NngReplyMsg()
            {
                IsOK = false,
            };
            var userUnitList = NngClient.Entity.ReqSendAndyRecv(MethodName.GetCustomPressurUnitList).GetNngModel<NngCustomPressureUnitList>();
            if (userUnitList != null && userUnitList.List.Count > 0)
            {
                var unit = userUnitList.List[0];
                // Fixing psi as the reference with Factor 1 means GetUserUnit1Config later
                // computes factor/1 in psi. Passing 3 reads back as 3.
                unit.RefId = PressureUnit.psi.Id;
                unit.RefFactor = factor;
                unit.RefName = PressureUnit.psi.Name;
                unit.Factor = 1;
                unit.Name = name;
                // The set reply replaces the preset message, so the result is whatever the device
                // reports.
                replyMsg = NngClient.Entity.ReqSendAndyRecv(MethodName.SetCustomPressurUnit, unit).GetNngModel<NngReplyMsg>();
            }


            return replyMsg.IsOK;
        }

        /// <summary>
        /// Maps the selected temperature unit to 0 for Celsius or 1 for Fahrenheit. Any other unit
        /// returns true with id still -1.
        /// </summary>
        public static bool GetTemUnitConfig(out int id)
        {
            id = -1;
            var recv = NngClient.Entity.ReqSendAndyRecv<object>(MethodName.GetTUnitConfig, new());
            var data = recv.GetNngModel<NngUnits>();
            if (data!=null)
            {
                if (data.SelectedId == TemperatureUnit.C.Id) id = 0;
                else if (data.SelectedId == TemperatureUnit.F.Id) id = 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts only 0 (Celsius) or 1 (Fahrenheit). It reads the current unit configuration
        /// first, and returns false if that read gives nothing or the id is out of range.
        /// </summary>
        public static bool SetTemUnitConfig(int id)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv<object>(MethodName.GetTUnitConfig, new());
            var data = recv.GetNngModel<NngUnits>();
            if (data != null&&id>=0&&id<=1)
            {
                if (id ==0) data.SelectedId = TemperatureUnit.C.Id;
                else if (id == 1) data.SelectedId = TemperatureUnit.F.Id;
                else return false;
                // The chosen unit id is sent as text under the key Id through the system
                // temperature unit method, not as the whole unit model.
                NngSetUpParameters nngP = new NngSetUpParameters();
                nngP.Parameters.Add("Id", data.SelectedId.ToString());
                var recv1 = NngClient.Entity.ReqSendAndyRecv(MethodName.SetSystemTemperatureUnit, nngP);
                var reply = recv1.GetNngModel<NngReplyMsg>();
                return reply.IsOK;
            }
            return false;
        }

        /// <summary>
        /// Reads channel and pressure type pairs. The result matches reply.IsOK, and result stays
        /// empty on failure.
        /// </summary>
        public static bool GetOnlineChannelPType(out List<(string channel, string pType)> result)
        {
            result = new();
            NngRemoteRequest request = new(NngRemoteCommand.GetOLChannel_Type);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                var strList = reply.ResponseData;
                // The bound Count-1 skips a trailing unpaired entry. Five entries yield two pairs.
                for(int i=0;i< reply.ResponseData.Count-1;i+=2)
                {
                    result.Add((reply.ResponseData[i],reply.ResponseData[i+1]));
                }
            }
            return reply.IsOK;
        }

        /// <summary>
        /// Sends channel then pressure type and returns reply.IsOK.
        /// </summary>
        public static bool SetOlineChanelPressureType(string channelNumber,string pType)
        {
            NngRemoteRequest request = new(NngRemoteCommand.SetOLChannel_Type);
            request.CommandParameter.Add(channelNumber);
            request.CommandParameter.Add(pType);
            var reply = Execute(request);
           
            return reply.IsOK;
        }

        /// <summary>
        /// Looks up one module by id. The model is decoded only when the raw reply reports IsOK,
        /// otherwise result stays a fresh empty NngModuleInfo.
        /// </summary>
        public static bool GetOnlineChannelInfoById(string channelNumber, out NngModuleInfo result)
        {
            result = new NngModuleInfo();
            NngSetUpParameters nngP = new NngSetUpParameters();
            nngP.Parameters.Add("Id", channelNumber);
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetModuleByModuleId, nngP);
            if (recv.IsOK)
            {
                result = recv.GetNngModel<NngModuleInfo>();
            }
            return recv.IsOK;
        }

        /// <summary>
        /// Changes only the reading rate by fetching the full module info, editing it, and sending
        /// it back with the setting type set to reading rate.
        /// </summary>
        public static bool SetOnlineChannelReadRateoById(string channelId, int readRate)
        {
            bool isOK = false;
            if (GetOnlineChannelInfoById(channelId, out NngModuleInfo nng))
            {
                // Valid rates are 1 to 10 inclusive. A rate of 0 or 11 returns false without a set
                // request.
                if (readRate>0&&readRate<=10)
                {
                    nng.Channel.ModuleParameters.ReadRate = readRate;
                    // Marks which part of the module info the set request changes, since the whole
                    // object is sent back.
                    nng.ModuleSettingType=NngModuleSettingType.ReadingRate;
                    var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.SetModuleInfo, nng);
                    var reply = recv.GetNngModel<NngModuleInfo>();
                    isOK = reply.IsOK;
                }
            }
            return isOK;
        }

        /// <summary>
        /// Sends the module id under the key Id to the zero command. A reply that decodes to null
        /// counts as failure.
        /// </summary>
        public static bool SetAutoAZeroById(string channelNumber)
        {
            NngSetUpParameters nngP = new NngSetUpParameters();
            nngP.Parameters.Add("Id", channelNumber);
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.SetZeroByModuleId, nngP);
            var reply = recv.GetNngModel<NngReplyMsg>();
            return reply?.IsOK ?? false;
        }

        /// <summary>
        /// Is the single entry point for NngRemoteRequest commands. It sends through the
        /// NngRemoteCommandExecute method and decodes the reply as NngRemoteResponse.
        /// </summary>
        public static NngRemoteResponse Execute(NngRemoteRequest request)
        {
            try
            {
                var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.NngRemoteCommandExecute, request);
                return recv.GetNngModel<NngRemoteResponse>();
            }
            catch
            {
                // Callers test IsOK before reading ResponseData, so this fallback needs only the
                // flag.
                NngRemoteResponse response = new NngRemoteResponse();
                response.IsOK = false;
                return response;
            }
        } 

        #region 诊断代码

        /// <summary>
        /// 转发指令
        /// </summary>
        public static bool Forward(string cmd, int moduleIndex, out string data, out string responseData)
        {
            // Sends a raw command string to the module at moduleIndex. On success the reply's
            // first two entries are returned as data and responseData.
            data = string.Empty;
            responseData = string.Empty;
            var request = new NngRemoteRequest(NngRemoteCommand.ForwardCommand);
            request.CommandParameter.Add(cmd);
            request.CommandParameter.Add(moduleIndex.ToString());
            var reply = Execute(request);

            if (reply.IsOK)
            {
                data = reply.ResponseData[0];
                responseData = reply.ResponseData[1];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads one field from the product info model. The get and set diagnostic pairs below
        /// share this read.
        /// </summary>
        public static bool GetDiagnosticSN(out string SN)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo);
            var data = recv.GetNngModel<NngProductAbout>();
            SN = string.Empty;
            if (data.IsOK)
            {
                SN = data.ProductSN;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Is a read-modify-write: it fetches the current product info, changes the serial number
        /// and sends the whole model back, so other fields keep their device values. The result is
        /// the raw set reply's IsOK.
        /// </summary>
        public static bool SetDiagnosticSN(string SN)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo);
            var data = recv.GetNngModel<NngProductAbout>();
            if (data.IsOK)
            {
                data.ProductSN = SN;
                var recv2 = NngClient.Entity.ReqSendAndyRecv(MethodName.SetProductInfo, data);
                return recv2.IsOK;
            }
            return false;
        }

        public static bool GetDiagnosticModel(out string Model)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo);
            var data = recv.GetNngModel<NngProductAbout>();
            Model = string.Empty;
            if (data.IsOK)
            {
                Model = data.ProductModel;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Uses the same read-modify-write as SetDiagnosticSN, changing only the model.
        /// </summary>
        public static bool SetDiagnosticModel(string Model)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo);
            var data = recv.GetNngModel<NngProductAbout>();
            if (data.IsOK)
            {
                data.ProductModel = Model;
                var recv2 = NngClient.Entity.ReqSendAndyRecv(MethodName.SetProductInfo, data);
                return recv2.IsOK;
            }
            return false;
        }

        public static bool GetDiagnosticTag(out string Tag)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo);
            var data = recv.GetNngModel<NngProductAbout>();
            Tag = string.Empty;
            if (data.IsOK)
            {
                Tag = data.ProductTag;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Uses the same read-modify-write, changing only the tag.
        /// </summary>
        public static bool SetDiagnosticTag(string Tag)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo);
            var data = recv.GetNngModel<NngProductAbout>();
            if (data.IsOK)
            {
                data.ProductTag = Tag;
                var recv2 = NngClient.Entity.ReqSendAndyRecv(MethodName.SetProductInfo, data);
                return recv2.IsOK;
            }
            return false;
        }

        public static bool GetDiagnosticName(out string Name)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo);
            var data = recv.GetNngModel<NngProductAbout>();
            Name = string.Empty;
            if (data.IsOK)
            {
                Name = data.ProductName;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Uses the same read-modify-write, changing only the name.
        /// </summary>
        public static bool SetDiagnosticName(string Name)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo);
            var data = recv.GetNngModel<NngProductAbout>();
            if (data.IsOK)
            {
                data.ProductName = Name;
                var recv2 = NngClient.Entity.ReqSendAndyRecv(MethodName.SetProductInfo, data);
                return recv2.IsOK;
            }
            return false;
        }

        public static bool GetDiagnosticFactory(out string Factory)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo);
            var data = recv.GetNngModel<NngProductAbout>();
            Factory = string.Empty;
            if (data.IsOK)
            {
                Factory = data.ProductFactory;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Uses the same read-modify-write, changing only the factory field.
        /// </summary>
        public static bool SetDiagnosticFactory(string Factory)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo);
            var data = recv.GetNngModel<NngProductAbout>();
            if (data.IsOK)
            {
                data.ProductFactory = Factory;
                var recv2 = NngClient.Entity.ReqSendAndyRecv(MethodName.SetProductInfo, data);
                return recv2.IsOK;
            }
            return false;
        }

        public static bool GetDiagnosticID(out string ID)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo);
            var data = recv.GetNngModel<NngProductAbout>();
            ID = string.Empty;
            if (data.IsOK)
            {
                ID = data.ProductID;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Accepts only two product IDs.
        /// </summary>
        public static bool SetDiagnosticID(string ID)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo);
            var data = recv.GetNngModel<NngProductAbout>();
            // The comparison is exact and case-sensitive, so any other text returns false without
            // sending a set request.
            if (data.IsOK && (ID.Equals("PPIa") || ID.Equals("PPIb")))
            {
                data.ProductID = ID;
                {
                    var recv2 = NngClient.Entity.ReqSendAndyRecv(MethodName.SetProductInfo, data);
                    return recv2.IsOK;
                }
            }
            return false;
        }

        /// <summary>
        /// The date is returned as year, month and day separated by commas, with no zero padding.
        /// </summary>
        public static bool GetDiagnosticManufactureDate(out string ManufactureDate)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo);
            var data = recv.GetNngModel<NngProductAbout>();
            ManufactureDate = string.Empty;
            if (data.IsOK)
            {
                ManufactureDate = $"{data.ProductManufactureDate.Year},{data.ProductManufactureDate.Month},{data.ProductManufactureDate.Day}";
                return true;
            }
            return false;
        }
        /// <summary>
        /// Callers must pass a valid calendar date, because the DateTime constructor throws on an
        /// impossible day or month and nothing here catches it.
        /// </summary>
        public static bool SetDiagnosticManufactureDate(int year, int mon, int day)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo);
            var data = recv.GetNngModel<NngProductAbout>();
            if (data.IsOK)
            {
                data.ProductManufactureDate = new DateTime(year, mon, day);
                var recv2 = NngClient.Entity.ReqSendAndyRecv(MethodName.SetProductInfo, data);
                return recv2.IsOK;
            }
            return false;
        }

        /// <summary>
        /// Loads the settings file at path and returns the value of the first setting whose name
        /// matches exactly. It returns false when the file loads as null or the name is absent.
        /// </summary>
        public static bool GetDiagnosticConfigValue(string path, string name, out string result)
        {
            var setting = SettingCollections.Load(path);
            result = string.Empty;
            if (setting != null)
            {
                var s = setting.Settings.Find(t => t.Name == name);
                if (s != null)
                {
                    result = s.Value;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Saves the file only after a matching setting is found and changed. An unknown name
        /// leaves the file untouched.
        /// </summary>
        public static bool SetDiagnosticConfigValue(string path, string name, string value)
        {
            var setting = SettingCollections.Load(path);
            if (setting != null)
            {
                var s = setting.Settings.Find(t => t.Name == name);
                if (s != null)
                {
                    s.Value = value;
                    setting.Save();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the file version only for an existing path ending in exe. A missing version
        /// resource still returns true, with an empty string.
        /// </summary>
        public static bool GetFileVersion(string file, out string version)
        {
            version = string.Empty;
            // EndsWith here is case-sensitive, so a path ending in EXE is refused.
            if (File.Exists(file) && file.EndsWith("exe"))
            {
                var v = FileVersionInfo.GetVersionInfo(file).FileVersion;
                version = v == null ? string.Empty : v;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Identifies the current logo by comparing MD5 hashes of the background image's contents
        /// with the two stored logo files. The first match wins.
        /// </summary>
        public static bool GetDiagnosticLogo(out string logo)
        {
            logo = string.Empty;
            string filelogo = @"C:\Windows\System32\oobe\info\backgrounds\backgroundDefault.jpg";
            string logoPath = @"C:\ZALVOTRA\resources\logo";
            var logoString = CommonMethod.ReadFile(filelogo);
            var logoString1 = CommonMethod.ReadFile(Path.Combine(logoPath, "LOGO_CONTOSO.jpg"));
            var logoString2 = CommonMethod.ReadFile(Path.Combine(logoPath, "LOGO_TELVERIA.jpg"));
            // An unreadable or empty background returns false. A background that matches neither
            // stored logo also returns false.
            if (!string.IsNullOrEmpty(logoString))
            {
                if (MD5Hash.StringToMD5Hash(logoString) == MD5Hash.StringToMD5Hash(logoString1))
                    logo = "Contoso";
                else if (MD5Hash.StringToMD5Hash(logoString) == MD5Hash.StringToMD5Hash(logoString2))
                    logo = "Telveria";
                else return false;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Maps a logo name, ignoring case, to one of two stored images and copies it over the
        /// background file, overwriting it. Any other name returns false.
        /// </summary>
        public static bool SetDiagnosticLogo(string logo)
        {
            string tmp = logo.ToLower();
            string filelogo = @"C:\Windows\System32\oobe\info\backgrounds\backgroundDefault.jpg";
            string logoPath = @"C:\ZALVOTRA\resources\logo";
            string srcPic = string.Empty;
            if (tmp == "contoso")
            {
                srcPic = Path.Combine(logoPath, "LOGO_CONTOSO.jpg");
            }
            else if (tmp == "telveria")
            {
                srcPic = Path.Combine(logoPath, "LOGO_TELVERIA.jpg");
            }
            else return false;
            // File.Copy throws when the source is missing or the target cannot be written, and
            // this method does not catch that.
            File.Copy(srcPic, filelogo, true);
            return true;
        }

        /// <summary>
        /// Reads one of three feature settings, chosen by key: the language list, the
        /// pressure-change flag or the default pressure type. Unknown keys return false without a
        /// request.
        /// </summary>
        public static bool GetDiagnosticFeatrueEnable(string key, out string result)
        {
            result = string.Empty;

            var configNames = new string[] { "Languages", "PresChange", "PresType" };
            if (configNames.Contains(key))
            {
                var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetFeatrueConfig);
                var data = recv.GetNngModel<NngFeatrueConfig>();
                if (data.IsOK)
                {
                    if (key == configNames[0])
                    {
                        // Joins the languages with ampersands and trims the trailing one. The list
                        // a, b becomes a&b, and an empty list gives an empty string.
                        foreach (var item in data.Languages)
                        {
                            result = result + item + "&";
                        }
                        if (result != string.Empty)
                        {
                            result = result.TrimEnd('&');
                        }
                    }
                    else if (key == configNames[1])
                    {
                        // bool.ToString gives True or False, which is the form bool.Parse in the
                        // setter accepts.
                        result = data.IsSupportPressureTypeChange.ToString();
                    }
                    else if (key == configNames[2])
                    {
                        result = data.DefaultPressureType;
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Is the inverse of GetDiagnosticFeatrueEnable: it reads the feature config, replaces the
        /// field chosen by key, and writes the whole config back.
        /// </summary>
        public static bool SetDiagnosticFeatrueEnable(string key, string value)
        {
            var configNames = new string[] { "Languages", "PresChange", "PresType" };
            try
            {
                if (configNames.Contains(key))
                {
                    var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetFeatrueConfig);
                    var data = recv.GetNngModel<NngFeatrueConfig>();
                    if (data.IsOK)
                    {
                        if (key == configNames[0])
                        {
                            // Splits on ampersands, so a&b becomes two entries. An empty value
                            // gives one empty entry rather than an empty list.
                            var languages = value.Split('&');
                            data.Languages.Clear();
                            foreach (var item in languages)
                            {
                                data.Languages.Add(item);
                            }
                        }
                        else if (key == configNames[1])
                        {
                            // bool.Parse throws on text other than true or false in any case. The
                            // catch below turns that into false.
                            data.IsSupportPressureTypeChange = bool.Parse(value);
                        }
                        else if (key == configNames[2])
                        {
                            data.DefaultPressureType = value;
                        }

                        // The set reply is decoded as the feature config model, and its IsOK
                        // decides the result.
                        var recv2 = NngClient.Entity.ReqSendAndyRecv(MethodName.SetFeatrueConfig, data);
                        var result = recv2.GetNngModel<NngFeatrueConfig>();
                        return result.IsOK;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception inside the try, whether from parsing or the requests, is reported
                // as false.
                return false;
            }
            return false;
        }

        #endregion

        #region 系统命令

        /// <summary>
        /// Returns the decoded product info model directly. Its IsOK is the result.
        /// </summary>
        public static bool GetProductInfo(out NngProductAbout productInfo)
        {
            productInfo = new NngProductAbout();

            var recv2 = NngClient.Entity.ReqSendAndyRecv(MethodName.GetProductInfo);
            // Replaces the placeholder assigned above with the decoded model.
            productInfo = recv2.GetNngModel<NngProductAbout>();
            return productInfo.IsOK;
        }

        /// <summary>
        /// Returns the first reply entry as the serial number, using the remote command route
        /// rather than the product info model.
        /// </summary>
        public static bool GetSN(out string result)
        {
            result = string.Empty;

            var request = new NngRemoteRequest(NngRemoteCommand.GetSN);
            var reply = Execute(request);

            if (reply.IsOK)
            {
                result = reply.ResponseData[0];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first reply entry as the version string.
        /// </summary>
        public static bool GetVersion(out string result)
        {
            result = string.Empty;

            var request = new NngRemoteRequest(NngRemoteCommand.GetVersion);
            var reply = Execute(request);

            if (reply.IsOK)
            {
                result = reply.ResponseData[0];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reports the lock state as 1 or 0 rather than a bool.
        /// </summary>
        public static bool GetSystemScreenLock(out int isLock)
        {
            isLock = 0;

            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetScreenLock);
            var data = recv.GetNngModel<NngScreenLock>();
            if (data.IsOK)
            {
                isLock = data.IsLocked ? 1 : 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the flag as True or False text through the remote command route, while the getter
        /// uses the screen lock model.
        /// </summary>
        public static bool SetSystemScreenLock(bool IsScreenLock)
        {
            var request = new NngRemoteRequest(NngRemoteCommand.SetSystemScreenLock);
            request.CommandParameter.Add(IsScreenLock.ToString());

            var reply = Execute(request);
            return reply.IsOK;
        }

        /// <summary>
        /// Labels the local OS from its major version number: 10 gives Win10 and 6 gives Win7, and
        /// any other value leaves an empty string. It returns true in every case.
        /// </summary>
        public static bool GetSystemOSVersion(out string result)
        {
            result = string.Empty;

            // Version text such as 10.0.19045.0 is cut at the first dot, leaving 10.
            string vernt = Environment.OSVersion.Version.ToString();
            int index = vernt.IndexOf(".");
            if (index > 0)
            {
                vernt = vernt.Substring(0, index);
                if (int.TryParse(vernt, out int temp))
                {
                    if (temp == 10)
                        result = "Win10";
                    else if (temp == 6)
                        result = "Win7";
                }
            }

            return true;
        }

        /// <summary>
        /// Always produces five entries when the reply is OK, one per index 1 to 5. An index with
        /// no matching module contributes an empty string, so positions stay aligned.
        /// </summary>
        public static bool GetSystemModuleVersion(out List<string> moduleVersions)
        {
            moduleVersions = new List<string>();

            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetModuleVersions);
            var modudle = recv.GetNngModel<NngModuleVsersions>();
            if (modudle.IsOK)
            {
                for (int i = 1; i <= 5; i++)
                {
                    // Takes the first module whose name contains the index as text.
                    var mv = modudle.Modules.Find(t => t.Name.Contains(i.ToString()));
                    if (mv != null)
                    {
                        moduleVersions.Add(mv.Version);
                    }
                    else
                        moduleVersions.Add(string.Empty);
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Formats the local machine's date, not a device value, as year, month and day separated
        /// by commas. It returns true in every case.
        /// </summary>
        public static bool GetSystemDate(out string result)
        {
            StringBuilder sbr = new StringBuilder();
            sbr.Append(DateTime.Now.Year.ToString());
            sbr.Append(",");
            sbr.Append(DateTime.Now.Month.ToString());
            sbr.Append(",");
            sbr.Append(DateTime.Now.Day.ToString());
            result = sbr.ToString();
            return true;
        }

        /// <summary>
        /// Sends the three parts as given and does no range checks of its own.
        /// </summary>
        public static bool SetSystemDate(int year, int month, int day)
        {
            NngSystemDate nngSys = new NngSystemDate();
            nngSys.Year = year;
            nngSys.Month = month;
            nngSys.Day = day;
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.SetSystemDate, nngSys);
            var datetime = recv.GetNngModel<NngReplyMsg>();
            return datetime.IsOK;
        }

        /// <summary>
        /// Appends the separator directly after the format text with no delimiter between them.
        /// </summary>
        public static bool GetSystemDateFormat(out string result)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetDateTimeFormat);
            var datetime = recv.GetNngModel<NngDateTimeFormat>();
            if (datetime.IsOK)
            {
                result = datetime.DateFormat;
                result = result + datetime.DateSeparator;
                return true;
            }
            else
            {
                result = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// 设置系统日期显示格式
        /// </summary>
        public static bool SetSystemDateFormat(string dateFormat, string separator)
        {
            // A new model is built with only the date fields set, and nothing is read from the
            // device first.
            NngDateTimeFormat nngDate = new NngDateTimeFormat();
            nngDate.DateSeparator = separator;
            nngDate.DateFormat = dateFormat;
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.SetDateTimeFormat, nngDate);
            var datetime = recv.GetNngModel<NngReplyMsg>();
            return datetime.IsOK;
        }

        /// <summary>
        /// Reads the time from the shared NngModelDefine.Entity system info rather than
        /// DateTime.Now. It returns hour, minute and second separated by commas, and returns true
        /// in every case.
        /// </summary>
        public static bool GetSystemTime(out string result)
        {
            StringBuilder sbr = new StringBuilder();
            sbr.Append(NngModelDefine.Entity.NngSystemInfoEntity.DateTimeNow.Hour.ToString());
            sbr.Append(",");
            sbr.Append(NngModelDefine.Entity.NngSystemInfoEntity.DateTimeNow.Minute.ToString());
            sbr.Append(",");
            sbr.Append(NngModelDefine.Entity.NngSystemInfoEntity.DateTimeNow.Second.ToString());
            result = sbr.ToString();
            return true;
        }

        /// <summary>
        /// Sends hour, minute and second as given, with no range checks here.
        /// </summary>
        public static bool SetSystemTime(int hour, int minnute, int second)
        {
            NngSystemTime nngSys = new NngSystemTime();
            nngSys.Hour = hour;
            nngSys.Minute = minnute;
            nngSys.Second = second;
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.SetSystemTime, nngSys);
            var datetime = recv.GetNngModel<NngReplyMsg>();
            return datetime.IsOK;
        }

        /// <summary>
        /// Needs both the date-time format and the time zone list. If either reply is not OK it
        /// returns false with an empty result.
        /// </summary>
        public static bool GetSystemTimeFormat(out string result)
        {
            result = string.Empty;

            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetDateTimeFormat);
            var datetime = recv.GetNngModel<NngDateTimeFormat>();
            var recvUTC = NngClient.Entity.ReqSendAndyRecv(MethodName.GetTimeZoneList);
            var temUTC = recvUTC.GetNngModel<NngTimeZoneList>();
            if (datetime.IsOK && temUTC.IsOK)
            {
                // 1 marks a format starting with HH (24-hour), and 0 marks anything else. This
                // matches the hourFormat codes used by SetSystemTimeFormat.
                result = datetime.TimeFormat.StartsWith("HH") ? "1," : "0,";
                string systemId = NngModelDefine.Entity.NngSystemInfoEntity.TimeZoneId;
                // Uses the UTC text of the zone whose code equals the selected code, or an empty
                // string if none matches.
                var t = temUTC.TimeZoneList.FirstOrDefault(o => o.Code == temUTC.SelectCode)?.UTC;
                result = result + (t ?? string.Empty);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 提供GMT的转换
        /// </summary>
        public static bool SetSystemTimeFormat(int hourFormat, int utcOffset)
        {
            // hourFormat must be 0 or 1 and utcOffset must lie within -12 to 12. These checks are
            // the only source of a false result.
            if (hourFormat != 0 && hourFormat != 1) return false;
            else if (utcOffset < -12 || utcOffset > 12) return false;

            // 0 selects the 12-hour pattern hh and 1 selects the 24-hour pattern HH.
            string timeFormat = hourFormat == 0 ? "hh:mm:ss" : "HH:mm:ss";
            {
                // Reads the current format and sends it back with only TimeFormat changed. The set
                // reply is not checked.
                var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetDateTimeFormat);
                var datetime = recv.GetNngModel<NngDateTimeFormat>();
                datetime.TimeFormat = timeFormat;
                var recv2 = NngClient.Entity.ReqSendAndyRecv(MethodName.SetDateTimeFormat, datetime);
                var result2 = recv2.GetNngModel<NngReplyMsg>();
            }
            {
                var recv1 = NngClient.Entity.ReqSendAndyRecv(MethodName.GetTimeZoneList);
                var temUTC = recv1.GetNngModel<NngTimeZoneList>();
                // Matches a zone whose UTC text gives a whole-hour offset equal to utcOffset.
                Func<NngTimeZone, bool> func = (p =>
                {
                    bool result = false;
                    int index = p.UTC.Trim().IndexOf("UTC");
                    if (index != -1)
                    {
                        // Takes the three characters after UTC. For text containing UTC+08:00 this
                        // yields +08, which parses to 8. Half-hour zones compare only on their
                        // hour part.
                        string P1 = p.UTC.Substring(index + 3, 3);
                        if (int.TryParse(P1, out index))
                            if (index == utcOffset)
                                result = true;
                    }
                    return result;
                });
                if (temUTC.IsOK)
                {
                    // When several zones share the offset, the first in list order is chosen. If
                    // none matches, no time zone request is sent.
                    var item = temUTC.TimeZoneList.Where(func).ToList();
                    if (item.Count > 0)
                    {
                        NngStringModel nngString = new();
                        nngString.StringValue = item[0].Code;
                        var recv3 = NngClient.Entity.ReqSendAndyRecv(MethodName.SetTimeZone, nngString);
                    }
                }
            }
            // Returns true once the arguments pass the checks above, whatever the device replies.
            return true;
        }

        /// <summary>
        /// Returns the GetVolume value of the volume model.
        /// </summary>
        public static bool GetSystemVolume(out int volume)
        {
            volume = 0;
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetVolume);
            var data = recv.GetNngModel<NngVolume>();
            if (data.IsOK)
            {
                volume = data.GetVolume;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the level in the SetVolume field. The raw reply's IsOK is the result.
        /// </summary>
        public static bool SetSystemVolume(int volume)
        {
            var nngVolume = new NngVolume() { SetVolume = volume };
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.SetVolume, nngVolume);
            return recv.IsOK;
        }

        /// <summary>
        /// Returns the current language from the language model.
        /// </summary>
        public static bool GetSystemLanguage(out string language)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetSystemLanguage);
            var l = recv.GetNngModel<NngLanguage>();
            language = string.Empty;

            if (l.IsOK)
            {
                language = l.Language;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the language text as given, and the raw reply's IsOK is the result.
        /// </summary>
        public static bool SetSystemLanguage(string language)
        {
            var nla = new NngLanguage();
            nla.Language = language;
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.SetSystemLanguage, nla);
            return recv.IsOK;
        }

        /// <summary>
        /// Returns the configured languages as one string, unlike the list used by the feature
        /// config.
        /// </summary>
        public static bool GetSystemLanguageConfig(out string languages)
        {
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetSystemLanguageConfig);
            var l = recv.GetNngModel<NngLanguages>();
            languages = string.Empty;

            if (l.IsOK)
            {
                languages = l.Languages;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the language configuration string unchanged.
        /// </summary>
        public static bool SetSystemLanguageConfig(string languages)
        {
            var nla = new NngLanguages();
            nla.Languages = languages;
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.SetSystemLanguageConfig, nla);
            return recv.IsOK;
        }

        /// <summary>
        /// Returns BrightValue from the brightness model.
        /// </summary>
        public static bool GetSystemBrightness(out int brightness)
        {
            brightness = 0;
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.GetBright);
            var data = recv.GetNngModel<NngBright>();
            if (data.IsOK)
            {
                brightness = data.BrightValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the brightness as given, with no range check here.
        /// </summary>
        public static bool SetSystemBrightness(int brightness)
        {
            var nngBright = new NngBright() { BrightValue = brightness };
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.SetBright, nngBright);
            return recv.IsOK;
        }

        /// <summary>
        /// Reports 1 or 0 from the first reply entry. Text that is not a bool returns false even
        /// when the reply is OK.
        /// </summary>
        public static bool GetSystemBatteryOnline(out int isOnline)
        {
            isOnline = 0;
            var request = new NngRemoteRequest(NngRemoteCommand.GetSystemBatteryOnline);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                if (bool.TryParse(reply.ResponseData[0], out bool result))
                {
                    isOnline = result ? 1 : 0;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads four entries: online flag, remaining capacity, voltage and current. Each is parsed
        /// on its own and keeps its default of false or 0 if parsing fails, and the method still
        /// returns true.
        /// </summary>
        public static bool GetSystemBatteryInfomation(out bool isOnLine, out double remainingCapacity, out double voltage, out double current)
        {
            isOnLine = false;
            remainingCapacity = 0;
            voltage = 0;
            current = 0;
            var request = new NngRemoteRequest(NngRemoteCommand.GetSystemBatteryInformation);
            var reply = Execute(request);
            if (reply.IsOK)
            {
                if (bool.TryParse(reply.ResponseData[0], out bool result))
                    isOnLine = result;
                // double.TryParse here uses the current culture, unlike the invariant culture used
                // for range values in GetModuleChannelInfo.
                if (double.TryParse(reply.ResponseData[1], out double result1))
                    remainingCapacity = result1;
                if (double.TryParse(reply.ResponseData[2], out double result2))
                    voltage = result2;
                if (double.TryParse(reply.ResponseData[3], out double result3))
                    current = result3;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Success depends only on the decoded model being non-null.
        /// </summary>
        public static bool GetRS232Infomation(out NngRS232 nngRS232)
        {
            nngRS232 = NngClient.Entity.ReqSendAndyRecv(MethodName.GetRS232).GetNngModel<NngRS232>();
            if (nngRS232 != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sends the whole RS232 model and returns the decoded reply's IsOK.
        /// </summary>
        public static bool SetRS232Infomation(NngRS232 nngRS232)
        {
            return NngClient.Entity.ReqSendAndyRecv(MethodName.SetRS232, nngRS232).GetNngModel<NngReplyMsg>().IsOK;
        }

        /// <summary>
        /// 恢复用户出厂设置
        /// </summary>
        public static bool ResetToUserFactorySetting()
        {
            // The reset is requested with the User role.
            var nngReset = new NngSystemReset() { Role = PasswordRole.User };
            var recv = NngClient.Entity.ReqSendAndyRecv(MethodName.SystemReset, nngReset);
            return recv.IsOK;
        }
        #endregion
    }
}
