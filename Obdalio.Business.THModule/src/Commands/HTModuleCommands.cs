/*
 * Sends text commands to a humidity-temperature module over the dispatcher in CommParams and
 * interprets the semicolon-separated replies. Every request goes through ForwardCommand, which
 * wraps the command in a frame addressed to the module. Calibration actions use HTModuleCalCommand
 * to send HCA requests, and register access uses HTModuleWRCommand for EWR writes and ERD reads.
 * Calibration data sits at fixed addresses: measured values at 678, standard values at 878, the
 * point count at 1759 and the date at 1751, so the write methods and ReadCalData must agree on
 * them. Live readings, the serial number and the firmware version all come from fields of one RDD
 * reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obdalio.Core;
using Obdalio.Comm.Dispatcher;
using Obdalio.Protocols.Ascii;
using Obdalio.Protocols.Universal;
using System.Threading;
using Obdalio.Log;

namespace Obdalio.Business.THModule.Commands
{
    /// <summary>
    /// Feature and CommParams are set only by the constructor. Address and Dispatcher read through
    /// CommParams, so the shared Empty instance talks through HTMCommParams.Empty.
    /// </summary>
    public class HTModuleCommands : IModuleCommands
    {
        /// <summary>
        /// The integer value of each member (0, 1, 2) is sent as the third field of an HCA command,
        /// right after the fixed 0.
        /// </summary>
        public enum AdjustType {
            /// <summary>
            /// 零点标定
            /// </summary>
            STANDARD,
            /// <summary>
            /// 湿度校准
            /// </summary>
            HUMIDITY,
            /// <summary>
            /// 温度校准
            /// </summary>
            TEMPERATRUE,
        }

        /// <summary>
        /// Builds and sends a calibration command and treats any reply containing "ok", in any
        /// case, as success. For CalPoint(10) the text is "HCA 0;1;0;10.00;": the type name, a
        /// fixed 0, the adjust type number, the operation code and the reference value to two
        /// decimals.
        /// </summary>
        private  bool HTModuleCalCommand(CommandType cmdType,AdjustType adjustType,string operate,float refValue)
        {
            string response = string.Empty;
            // NaN leaves the reference field empty, which DeleteCalData relies on; float.Equals
            // counts NaN as equal to NaN, which == would not.
            string refstr = refValue.Equals(float.NaN)?"": refValue.ToString("f2");
            string cmd = string.Format("{0} {1};{2};{3};{4};", cmdType.ToString(),0,(int)adjustType,operate,refstr);
            // A 3000 ms policy is passed here in place of ForwardCommand's 500 ms default.
            if (!this.ForwardCommand(cmd, out response, new iUniversalPolicy(3000, iUniversalTextStyle.CommandSpaceData)))
            {
                LogHelper.Warn("ForwardCommand error " + response);
                return false;
            }
            else
            {
                return response.ToLower().Contains("ok");
            }
        }
        /// <summary>
        /// Reads or writes module registers with a request of the form "TYPE 0;addr;buffer;", for
        /// example "EWR 0;1759;003;". A write (EWR) succeeds only when the reply contains "ok". Any
        /// other type succeeds on any non-empty reply, which is returned in res for the caller to
        /// parse.
        /// </summary>
        private bool HTModuleWRCommand(CommandType cmdType, string addr, string buffer , out string res)
        {
            res = string.Empty;
            string cmd = string.Format("{0} {1};{2};{3};", cmdType.ToString(), 0, addr, buffer);
            if (!this.ForwardCommand(cmd, out res, new iUniversalPolicy(3000, iUniversalTextStyle.CommandSpaceData)))
            {
                LogHelper.Warn("ForwardWRCommand error " + res);
                return false;
            }
            else
            {
                if (cmdType == CommandType.EWR)
                {
                    return res.ToLower().Contains("ok");
                }
                return true;
            }
        }

        /// <summary>
        /// 清零标定
        /// </summary>
        /// <returns></returns>
        public bool ResetZero()
        {
            string response = string.Empty;
            // Writes 0 to address 1282, the same address DeleteCalPoint writes an index to, so
            // this matches DeleteCalPoint(0).
            if (!this.HTModuleWRCommand(CommandType.EWR,"1282","0",out response))
            {
                LogHelper.Warn("ResetZero error");
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// 标零准备及设置标准值
        /// </summary>
        /// <param name="refVal"></param>
        /// <returns></returns>
        public bool CalPoint(float refVal)
        {
            // Sends HCA with operation 0 and the reference value; refVal 10 gives "HCA
            // 0;1;0;10.00;".
            if (!this.HTModuleCalCommand(CommandType.HCA, AdjustType.HUMIDITY, "0", refVal))
            {
                LogHelper.Warn("ResetZero error");
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 点标定数据写入
        /// </summary>
        /// <param name="stands"></param>
        /// <param name="measure"></param>
        /// <returns></returns>
        public bool CalAllPoints(float[] stands, float[] measure)
        {
            // The steps run in order and stop at the first failure, and writes already made are
            // not undone. Calibration is started with a fixed reference of 10 before any data is
            // written.
            if (!this.CalPoint(10))
            {
                return false;
            }
            string res = string.Empty;
            // Measured values go to 678 and standard values to 878, the addresses ReadCalData
            // reads back as raw and standard values.
            if (!HTModuleWRCommand(CommandType.EWR, "678", HumidityConvertUtil.ConvertArraytoString(measure), out res))
            {
                return false;
            }
            if (!HTModuleWRCommand(CommandType.EWR, "878", HumidityConvertUtil.ConvertArraytoString(stands), out res))
            {
                return false;
            }
            //标定点数
            if (!HTModuleWRCommand(CommandType.EWR, "1759", stands.Length.ToString("000"),out res))
            {
                return false;
            }
            //标定日期
            if (!HTModuleWRCommand(CommandType.EWR, "1751", 
                HumidityConvertUtil.ConvertToString(System.DateTime.Now) ?? "", out res))
            {
                return false;
            }
            // The point count was written as three digits (3 points become "003"), which is
            // exactly the width ReadCalData parses back from 1759.
            return true;
        }

        /// <summary>
        /// 读取默认标定点
        /// </summary>
        /// <param name="rawVals"></param>
        /// <param name="standVals"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool ReadDefaultCal(out List<float> rawVals, out List<float> standVals, out string date)
        {
            //装载默认参数
            rawVals = new List<float>() { 10, 50, 90 };
            // These are fixed defaults of three points. Nothing is sent to the module, and the
            // call always succeeds with an empty date.
            standVals = new List<float>() { 10, 50, 90 };
            date = string.Empty;
            return true;
        }

        /// <summary>
        /// 读取标定数据
        /// </summary>
        /// <param name="rawVals"></param>
        /// <param name="standVals"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool ReadCalData(out List<float> rawVals ,out List<float> standVals,out string date)
        {
            // Outputs start as null and empty, so every early return leaves them in that state.
            rawVals = null;
            date = string.Empty;
            standVals = null;
            string res = string.Empty;
            // The point count is read first because it sizes the two value reads that follow.
            if (!HTModuleWRCommand(CommandType.ERD, "1759", "1", out res))
            {
                return false;
            }
            // Takes the three characters after the first space of the reply, so "X 003" gives 3.
            // Non-digits make int.Parse throw and a short reply makes Substring throw, rather than
            // the method returning false.
            int caliCounter = int.Parse(res.Substring(res.IndexOf(' ') + 1, 3));
            // Zero points counts as no calibration data, so the method returns false.
            if (caliCounter == 0)
            {
                return false;
            }
            // Requests 2 units per point and then takes 8 characters per point; for 3 points that
            // is 6 units and 24 characters after the first space.
            if (!HTModuleWRCommand(CommandType.ERD, "678", (2*caliCounter).ToString(), out res))
            {
                return false;
            }
            rawVals = HumidityConvertUtil.ConvertToFloatList(res.Substring(res.IndexOf(' ') + 1, caliCounter*2*4));
            if (!HTModuleWRCommand(CommandType.ERD, "878", (2 * caliCounter).ToString(), out res))
            {
                return false;
            }
            standVals = HumidityConvertUtil.ConvertToFloatList(res.Substring(res.IndexOf(' ') + 1, caliCounter * 2*4));
            if (!HTModuleWRCommand(CommandType.ERD, "1751", "4", out res))
            {
                return false;
            }
            // Sixteen characters from address 1751 are turned into a date and returned as
            // yyyy-MM-dd.
            date = HumidityConvertUtil.ConvertToDateTime(res.Substring(res.IndexOf(' ') + 1, 16)).ToString("yyyy-MM-dd");
            return true;
        }

        /// <summary>
        /// Writes 0 as the point count at 1759, after which ReadCalData returns false.
        /// </summary>
        public bool ClearCalCount()
        {
            string res = string.Empty;
            if (!HTModuleWRCommand(CommandType.EWR, "1759", "0",out res))
                return false;
            return true;
        }

        /// <summary>
        /// Sends HCA operation 1 with reference 0, giving "HCA 0;1;1;0.00;".
        /// </summary>
        public bool ConfirmCal()
        {
            if (!this.HTModuleCalCommand(CommandType.HCA, AdjustType.HUMIDITY, "1",0))
            {
                LogHelper.Warn("ConfirmCal error");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the STANDARD type with operation 3 and NaN, so the reference field is empty: "HCA
        /// 0;0;3;;".
        /// </summary>
        public bool DeleteCalData()
        {
            if (!this.HTModuleCalCommand(CommandType.HCA, AdjustType.STANDARD, "3", float.NaN))
            {
                LogHelper.Warn("DeleteCalData error");
                return false;
            }
            return true;
        }

        public bool DeleteCalPoint(int index)
        {
            // Negative indexes are clamped to 0, so any negative index acts like ResetZero.
            index = index < 0 ? 0 : index;
            string res = string.Empty;
            if (!HTModuleWRCommand(CommandType.EWR,"1282", index.ToString(),out res))
                return false;
            return true;
        }

        /// <summary>
        /// Sends HCA operation 2 with reference 0, giving "HCA 0;1;2;0.00;".
        /// </summary>
        public bool Restore()
        {
            string res = string.Empty;
            if (!this.HTModuleCalCommand(CommandType.HCA, AdjustType.HUMIDITY, "2", 0))
                return false;
            return true;
        }


        /// <summary>
        /// Pauses one second, then writes date, count and standards in a single EWR at 1751. The
        /// payload is the date, eight semicolons, the count as three digits, a semicolon and the
        /// converted standards; 3 values give "...;;;;;;;;003;" followed by the array text.
        /// </summary>
        public bool SaveAllCalInfo(float[] stands)
        {
            Thread.Sleep(1000);
            string res = string.Empty;
            string cal_date = string.Empty;
            int counter = stands.Length;
            if (!HTModuleWRCommand(CommandType.EWR, "1751", HumidityConvertUtil.ConvertToString(System.DateTime.Now) + ";;;;;;;;" + counter.ToString("000") + ";" + HumidityConvertUtil.ConvertArraytoString(stands), out res))
                return false;
            return true;
        }

        public HTModuleFeature Feature { get; private set; }

        public HTMCommParams CommParams { get; private set; }

        public byte Address
        {
            get { return this.CommParams.Address; }
        }

        public IDispatcher Dispatcher
        {
            get { return this.CommParams.Dispatcher; }
        }

        /// <summary>
        /// This is fixed at false and is passed to AsciiCommand in the ReadTemperature fallback.
        /// </summary>
        public bool IsProxied
        {
            get { return false; }
        }

        public HTModuleCommands(HTModuleFeature feature, HTMCommParams commParams)
        {
            this.Feature = feature;
            this.CommParams = commParams;
        }

        /// <summary>
        /// Frames cmd as "{F&lt;address&gt;&lt;cmd&gt;}" followed by \r\n\n, so address 1 and "RDD"
        /// give "{F1RDD}", and expects a reply ended by \r. Success means a non-empty DataStr,
        /// which is returned in data. A null reply, a reply that is not an iUniversalResponse, or
        /// empty data all return false. With no policy given, a 500 ms one is used.
        /// </summary>
        public bool ForwardCommand(string cmd, out string data, iUniversalPolicy universalPolicy = null)
        {
            data = string.Empty;
            if (universalPolicy == null)
                universalPolicy = new iUniversalPolicy(500, iUniversalTextStyle.CommandSpaceData);
            byte[] buffer = Encoding.ASCII.GetBytes(string.Format("{{F{0}{1}}}\r\n\n", this.Address, cmd));
            var response = this.Dispatcher.Execute(new iUniversalCommand(buffer, new char[] { '\r' }), universalPolicy) as iUniversalResponse;
            if (response != null && !string.IsNullOrEmpty(response.DataStr))
            {
                data = response.DataStr;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Delegates with the default policy; responseData is always left empty.
        /// </summary>
        public bool ForwardCommand(string cmd, out string data, out string responseData)
        {
            data = string.Empty;
            responseData = string.Empty;
            return this.ForwardCommand(cmd, out data);
        }

        /// <summary>
        /// Calls the static overload with this instance's CommParams, so both give the same result.
        /// </summary>
        public bool GetFirmwareVersion(out string value)
        {
            return GetFirmwareVersion(this.CommParams, out value);
        }

        /// <summary>
        /// The RDD reply is split on ';'. At least 17 fields are required, and field 16 is returned
        /// as the serial number.
        /// </summary>
        public virtual bool GetSerialNumber(out string value)
        {
            value = string.Empty;
            string response;
            if (this.ForwardCommand("RDD", out response))
            {
                string[] items = response.Split(';');
                if (items.Length > 16)
                {
                    value = items[16];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Always returns false with an empty date, and nothing is sent.
        /// </summary>
        public bool GetMFRDate(out string mfrDate)
        {
            mfrDate = string.Empty;
            return false;
        }

        /// <summary>
        /// Copies fields 1, 2, 3, 5, 6 and 7 of the RDD reply into a 6-element array, skipping
        /// fields 0 and 4. On any failure datas stays null.
        /// </summary>
        public bool ReadLiveData(out string[] datas)
        {
            datas = null;
            string response;
            if (this.ForwardCommand("RDD", out response))
            {
                string[] items = response.Split(';');
                if (items.Length > 16)
                {
                    datas = new string[6];
                    datas[0] = items[1];
                    datas[1] = items[2];
                    datas[2] = items[3];
                    datas[3] = items[5];
                    datas[4] = items[6];
                    datas[5] = items[7];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// First tries field 5 of the RDD reply. If the request, the field count or the parse
        /// fails, it falls back to the ASCII R:OTEMP query.
        /// </summary>
        public virtual bool ReadTemperature(out float value)
        {
            value = 0;
            string response;
            if (this.ForwardCommand("RDD", out response))
            {
                string[] items = response.Split(';');
                if (items.Length > 16)
                {
                    if (float.TryParse(items[5], out value))
                        return true;
                }
            }
            var asciiResponse = this.Dispatcher.Execute(new AsciiCommand(this.Address, "R:OTEMP", this.IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(asciiResponse))
            {
                // The last two characters of the ASCII data are dropped before parsing, so data
                // shorter than two characters makes Substring throw.
                if (float.TryParse(asciiResponse.Data.Substring(0, asciiResponse.Data.Length - 2), out value))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Works from comm params alone, without an instance, and returns field 15 of the RDD reply
        /// as the version. Its policy sets no text style, unlike ForwardCommand's default.
        /// </summary>
        public static bool GetFirmwareVersion(HTMCommParams commParams, out string value)
        {
            value = string.Empty;
            string cmd = "RDD";
            byte[] buffer = Encoding.ASCII.GetBytes(string.Format("{{F{0}{1}}}\r\n\n", commParams.Address, cmd));
            var response = commParams.Dispatcher.Execute(new iUniversalCommand(buffer, new char[] { '\r' }), new iUniversalPolicy(500)) as iUniversalResponse;
            if (response != null && !string.IsNullOrEmpty(response.DataStr))
            {
                string[] items = response.DataStr.Split(';');
                if (items.Length > 16)
                {
                    value = items[15];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Parses field 15 of an RDD reply that was already received. On null, empty or too few
        /// fields it returns false with XVersion.Default.
        /// </summary>
        public static bool TryParseFimwareVersion(string overCommandRespStr, out XVersion version)
        {
            version = XVersion.Default;
            if (string.IsNullOrEmpty(overCommandRespStr))
                return false;
            string[] items = overCommandRespStr.Split(';');
            if (items.Length > 16)
            {
                string versionStr = items[15];
                version = new XVersion(versionStr);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only null or the shared Empty instance count as empty; any other instance counts as
        /// non-empty, even one built with empty parameters.
        /// </summary>
        public static bool IsNullOrEmpty(HTModuleCommands commands)
        {
            if (commands == null || commands == HTModuleCommands.Empty)
                return true;
            return false;
        }

        /// <summary>
        /// On failure v is a new default XVersion, not XVersion.Default as TryParseFimwareVersion
        /// gives.
        /// </summary>
        public bool GetFirmwareVersion(out XVersion v)
        {
            string value;
            if (this.GetFirmwareVersion(out value))
            {
                v = new XVersion(value);
                return true;
            }
            v = new XVersion();
            return false;
        }

        /// <summary>
        /// Always returns false with a default version, and nothing is sent.
        /// </summary>
        public bool GetHardwareVersion(out XVersion v)
        {
            v = new XVersion();
            return false;
        }

        /// <summary>
        /// Zero and SetReadingRate send nothing and always report success.
        /// </summary>
        public bool Zero(double referenceValue)
        {
            return true;
        }

        public bool SetReadingRate(int seconds, int count)
        {
            return true;
        }

        /// <summary>
        /// Shared placeholder built from the empty feature and the empty comm params; IsNullOrEmpty
        /// compares against it.
        /// </summary>
        public static readonly HTModuleCommands Empty = new HTModuleCommands(HTModuleFeature.Empty, HTMCommParams.Empty);
    }
}
