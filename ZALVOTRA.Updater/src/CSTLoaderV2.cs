/*
 * Drives a framed, addressed bootloader protocol. Each operation builds a CSTLoaderV2Command from
 * the master and slave addresses, a command code and an optional payload, runs it through
 * CSTLoaderV2Dispatcher and treats IsOK on the response as success. PressureModuleRunToLoader
 * sends a plain-text request to enter the loader, HandShake_HardReset polls until any frame
 * parses, and ChangeBaudRate moves the port to a new rate. DownloadFirmware chains the rest: it
 * reads the device's layout parameters, cuts the vector table and inner flash image out of the
 * file, erases, writes packets with retries, compares device and local CRCs, then completes and
 * exits the loader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obdalio.Comm.Client;
using Obdalio.Comm.Dispatcher;
using Obdalio.DotNetEx;
using Obdalio.Protocols.CSTLoaderV2;
using Obdalio.Check.CRC;
using Obdalio.Log;
using System.IO.Ports;
using System.IO;
using System.Threading;

namespace ZALVOTRA.Updater
{
    public class CSTLoaderV2
    {
        //主机地址
        public byte MasterAddress { get; set; } = 0xC0;

        //从机地址
        public byte SlaveAddress { get; set; } = 0x01;

        /// <summary>
        /// This client is also handed to the dispatcher; it is used directly here for opening,
        /// closing and changing the baud rate.
        /// </summary>
        private XSerialClient _ComClient;

        /// <summary>
        /// Rate used when HandShake_HardReset or ChangeBaudRate has to open a closed port.
        /// </summary>
        private int LoaderInitialBaudRate = 9600;
        public CSTLoaderV2Dispatcher Dispatcher { get; private set; }

        public CSTLoaderV2(XSerialClient commClient)
        {
            _ComClient = commClient;
            Dispatcher = new CSTLoaderV2Dispatcher(commClient);
            // Sets a 500 default policy on the dispatcher. HandShake, GetDownloadParams,
            // EraseFlash and DownloadData pass their own policy objects instead.
            Dispatcher.DefaultPolicy = new CSTLoaderV2Policy(500);
        }
        /// <summary>
        /// The chained constructor applies the default addresses first, and these values then
        /// overwrite them.
        /// </summary>
        public CSTLoaderV2(XSerialClient commClient, byte masterAddress, byte slaveAddress)
            : this(commClient)
        {
            MasterAddress = masterAddress;
            SlaveAddress = slaveAddress;
        }


        /// <summary>
        /// Opens the port and sends a text line asking the module to enter its loader, without
        /// waiting for any reply. Returns false only when there is no client or Connect fails.
        /// </summary>
        public bool PressureModuleRunToLoader()
        {
            if (_ComClient == null)
            {
                return false;
            }
            if (!_ComClient.Connect())
            {
                LogHelper.Warn("port Open is  Error");
                return false;
            }
            LogHelper.Info("restartStr");
            string restartStr = "255:W:ISP\r\n";
            _ComClient.Send(restartStr);
            return true;
        }




        public bool HandShake()
        {
            // Command code 0x00 with a 500 policy. Unlike HandShake_HardReset, this single attempt
            // requires an OK response.
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, 0x00);
            CSTLoaderV2Response result = Dispatcher.Execute(cmd, new CSTLoaderV2Policy(500)) as CSTLoaderV2Response;
            if (result.IsOK())
                return true;
            else
                return false;
        }

        /// <summary>
        /// Code 0x01 with a one-byte type selector. Type 0 reads three UInt16 values at offsets 0,
        /// 2 and 4, followed by six UInt32 values starting at 6 through 26 (30 bytes in all). Any
        /// other type reads the same three UInt16 values and three external-flash UInt32 values
        /// starting at 6, 10 and 14. param stays null on failure.
        /// </summary>
        public bool GetDownloadParams(byte type, out CSTLoaderV2DownloadParams param)
        {
            param = null;
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, 0x01, new byte[] { type });
            CSTLoaderV2Response result = Dispatcher.Execute(cmd, new CSTLoaderV2Policy(1000)) as CSTLoaderV2Response;
            if (result.IsOK())
            {
                param = new CSTLoaderV2DownloadParams();
                if (type == 0x00)
                {
                    param.PackageLength = XBitConverter.ToUInt16(result.Block, 0, false);
                    param.PackageResponseTimeMilliSecond = XBitConverter.ToUInt16(result.Block, 2, false);
                    param.FlashEraseResponseTimeMilliSecond = XBitConverter.ToUInt16(result.Block, 4, false);
                    param.InterruptVectorTableStartAddress = XBitConverter.ToUInt32(result.Block, 6, false);
                    param.InterruptVectorTableLength = XBitConverter.ToUInt32(result.Block, 10, false);
                    param.InterruptVectorTableOffset_bin = XBitConverter.ToUInt32(result.Block, 14, false);
                    param.InnerFlashStartAddress = XBitConverter.ToUInt32(result.Block, 18, false);
                    param.InnerFlashLength = XBitConverter.ToUInt32(result.Block, 22, false);
                    param.InnerFlashOffset_bin = XBitConverter.ToUInt32(result.Block, 26, false);
                }
                else
                {
                    param.PackageLength = XBitConverter.ToUInt16(result.Block, 0, false);
                    param.PackageResponseTimeMilliSecond = XBitConverter.ToUInt16(result.Block, 2, false);
                    param.FlashEraseResponseTimeMilliSecond = XBitConverter.ToUInt16(result.Block, 4, false);
                    param.ExtFlashStartAddress = XBitConverter.ToUInt32(result.Block, 6, false);
                    param.ExtFlashLength = XBitConverter.ToUInt32(result.Block, 10, false);
                    param.ExtFlashOffset_bin = XBitConverter.ToUInt32(result.Block, 14, false);
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Code 0x02; GetFirmwareVersion uses 0x03 with the same decoding. The whole response
        /// payload becomes the string as ASCII, with nothing trimmed.
        /// </summary>
        public bool GetLoaderVersion(out string version)
        {
            version = string.Empty;
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, 0x02);
            CSTLoaderV2Response result = Dispatcher.Execute(cmd) as CSTLoaderV2Response;
            if (result.IsOK())
            {
                version = System.Text.Encoding.ASCII.GetString(result.Block, 0, result.Block.Length);
                return true;
            }
            else
                return false;
        }

        public bool GetFirmwareVersion(out string version)
        {
            version = string.Empty;
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, 0x03);
            CSTLoaderV2Response result = Dispatcher.Execute(cmd) as CSTLoaderV2Response;
            if (result.IsOK())
            {
                version = System.Text.Encoding.ASCII.GetString(result.Block, 0, result.Block.Length);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Code 0x04 asks the device for a CRC over a flash range. The 8-byte payload holds the
        /// start address in bytes 0-3 and the length in bytes 4-7, and the first two reply bytes
        /// become crc. DownloadFirmware compares this value with a locally computed CRC16
        /// CCITT-FALSE.
        /// </summary>
        public bool GetFirmwareChecksum(UInt32 start, UInt32 length, out ushort crc)
        {
            crc = 0;
            byte[] block = new byte[8];
            byte[] bstart = XBitConverter.GetBytes(start, false);
            byte[] blength = XBitConverter.GetBytes(length, false);
            Array.Copy(bstart, block, bstart.Length);
            Array.Copy(blength, 0, block, 4, blength.Length);

            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, 0x04, block);
            CSTLoaderV2Response result = Dispatcher.Execute(cmd) as CSTLoaderV2Response;
            if (result.IsOK())
            {
                crc = XBitConverter.ToUInt16(result.Block, 0, false);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Code 0x05 with the new rate as a four-byte payload. The port is always closed, left idle
        /// for 200 ms and reopened at the new rate, so the method returns true even when the device
        /// did not switch.
        /// </summary>
        public bool ChangeBaudRate(int baudRate)
        {
            if (!this._ComClient.IsOpen)
            {
                this._ComClient.Client.BaudRate = LoaderInitialBaudRate;
                Dispatcher.Client.Connect();
            }
            byte[] data = XBitConverter.GetBytes(baudRate, false);
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, 0x05, data);
            CSTLoaderV2Response result = Dispatcher.Execute(cmd) as CSTLoaderV2Response;
            //不再判断波特率切换是否成功
            _ComClient.Disconnect();
            System.Threading.Thread.Sleep(200);
            this._ComClient.Client.BaudRate = baudRate;
            Dispatcher.Client.Connect();
            return true;
        }


        /// <summary>
        /// Code 0x0A with the same start/length payload layout as GetFirmwareChecksum. The caller
        /// supplies the wait time, which DownloadFirmware takes from the device's reported erase
        /// time.
        /// </summary>
        public bool EraseFlash(UInt32 firmwareStartAddress, UInt32 firmwareLength, int maxResponseMilliSeconds)
        {
            byte[] block = new byte[8];
            byte[] bstart = XBitConverter.GetBytes(firmwareStartAddress, false);
            byte[] blength = XBitConverter.GetBytes(firmwareLength, false);
            Array.Copy(bstart, block, bstart.Length);
            Array.Copy(blength, 0, block, 4, blength.Length);

            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, 0x0A, block);
            CSTLoaderV2Response result = Dispatcher.Execute(cmd, new CSTLoaderV2Policy(maxResponseMilliSeconds)) as CSTLoaderV2Response;
            if (result.IsOK())
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Code 0x0B. The payload is the four-byte target address followed by the packet bytes, so
        /// each packet carries its own absolute address.
        /// </summary>
        public bool DownloadData(UInt32 address, byte[] data, int responseMilliSeconds)
        {
            List<byte> blockData = new List<byte>();
            blockData.AddRange(XBitConverter.GetBytes(address, false));
            blockData.AddRange(data);
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, 0x0B, blockData.ToArray());
            CSTLoaderV2Response result = Dispatcher.Execute(cmd, new CSTLoaderV2Policy(responseMilliSeconds)) as CSTLoaderV2Response;
            if (result.IsOK())
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Code 0x0C, sent by DownloadFirmware after both CRCs match and followed there by
        /// ExitLoader (0x0F).
        /// </summary>
        public bool Complete()
        {
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, 0x0C);
            CSTLoaderV2Response result = Dispatcher.Execute(cmd) as CSTLoaderV2Response;
            if (result.IsOK())
            {
                return true;
            }
            else
                return false;
        }

        public bool ExitLoader()
        {
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, 0x0F);
            CSTLoaderV2Response result = Dispatcher.Execute(cmd) as CSTLoaderV2Response;
            if (result.IsOK())
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Resends the handshake frame about every 10 ms and feeds incoming bytes one at a time to
        /// CSTLoaderV2Dispatcher.DataParse. The buffer and the parse state in index, isHeadParsed,
        /// isLengthLowerParsed and headLength live outside the loop, so a frame split across
        /// several reads is still assembled. Any parsed frame counts as success whether or not it
        /// is OK; after timeoutMilliSeconds the method returns false.
        /// </summary>
        public bool HandShake_HardReset(int timeoutMilliSeconds = 10000)
        {
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, 0x00);
            var now = DateTime.Now;

            List<byte> buffer = new List<byte>(128);
            CSTLoaderV2Response result = null;
            int index = 0;
            bool isLengthLowerParsed = false;
            bool isHeadParsed = false;
            int headLength = 0;
            // A failed open is only logged. The sends that follow then fail inside the try block
            // until the timeout ends the loop.
            if (!this.Dispatcher.Client.IsOpen)
            {
                try
                {
                    LogHelper.Logger.Info("!this.Dispatcher.Client.IsOpen");
                    this._ComClient.Client.BaudRate = LoaderInitialBaudRate;
                    Dispatcher.Client.Connect();
                }
                catch (Exception ex)
                {
                    LogHelper.Logger.Error(ex.Message);
                }

            }

            while (true)
            {
                try
                {
                    Dispatcher.Client.Send(cmd.Telegram);
                    Thread.Sleep(10);

                    if (Dispatcher.Client.Available > 0)
                    {
                        while (Dispatcher.Client.Available > 0)
                        {
                            LogHelper.Logger.Info("Dispatcher.Client.Available");
                            buffer.Add((byte)Dispatcher.Client.ReceiveByte());
                            result = CSTLoaderV2Dispatcher.DataParse(buffer, ref index, ref isHeadParsed, ref isLengthLowerParsed, ref headLength);
                            if (result != null)
                            {
                                // Stops draining once a frame parses; any bytes still waiting are
                                // left unread.
                                break;
                            }
                        }
                    }

                    if ((DateTime.Now - now).TotalMilliseconds > timeoutMilliSeconds)
                    {
                        LogHelper.Logger.Info("timeoutMilliSeconds");
                        //中断通讯
                        break;
                    }

                    if (result != null)
                        return true;
                }
                catch (Exception ex)
                {
                    // Send and receive errors are logged and retried rather than ending the
                    // handshake, until the time limit passes.
                    LogHelper.Logger.Error(ex.Message);
                    if ((DateTime.Now - now).TotalMilliseconds > timeoutMilliSeconds)
                        break;
                }

            }


            return false;

        }


        /// <summary>
        /// Layout values come from the device, not the file: up to three GetDownloadParams(0x00)
        /// attempts are made 100 ms apart, returning false if all fail. After that point, each
        /// failure throws TallaViaException with a code from 4 to 9 instead of returning false.
        /// </summary>
        public bool DownloadFirmware(string fileName, Func<double, double, double> func)
        {

            CSTLoaderV2DownloadParams param = null;
            for (int i = 0; i < 3; i++)
            {
                if (this.GetDownloadParams(0x00, out param))
                {
                    break;
                }
                System.Threading.Thread.Sleep(100);
            }
            if (param == null)
                return false;

            //解析文体文件
            FileStream sr = File.Open(fileName, FileMode.Open, FileAccess.Read);
            // The whole file length is used later as the erase length, counted from the vector
            // table start address.
            long fileLength = sr.Length;
            //读取中断向量表
            byte[] vector = null;
            // The vector table is read from its offset in the file; a reported length of zero
            // gives an empty array and no vector packets.
            if (param.InterruptVectorTableLength == 0)
            {
                vector = new byte[0];
            }
            else
            {
                vector = new byte[param.InterruptVectorTableLength];
                sr.Seek(param.InterruptVectorTableOffset_bin, SeekOrigin.Begin);
                sr.Read(vector, 0, vector.Length);
            }

            //读取固件
            int innerFlashLength = (int)(param.InnerFlashLength);
            // Trims the inner flash image when the file ends early. For example, offset 0x1000,
            // reported length 0x10000 and a 0x9000-byte file give 0x8000 bytes.
            if (sr.Length < param.InnerFlashOffset_bin + param.InnerFlashLength)
                innerFlashLength = (int)(sr.Length - param.InnerFlashOffset_bin);
            byte[] firmware = new byte[innerFlashLength];
            sr.Seek(param.InnerFlashOffset_bin, SeekOrigin.Begin);
            sr.Read(firmware, 0, firmware.Length);
            sr.Close();

            // Ceiling division by PackageLength: with 256-byte packages, a 512-byte vector table
            // gives 2 packets and a 1,000-byte image gives 4.
            int vectorPackageCount = vector.Length == 0 ? 0 : (vector.Length - 1) / param.PackageLength + 1;
            int packageCount = (firmware.Length - 1) / param.PackageLength + 1;

            //擦除
            if (this.EraseFlash(param.InterruptVectorTableStartAddress, (uint)fileLength, param.FlashEraseResponseTimeMilliSecond + 1000))
            {
                //下载中断向量表
                UInt32 index = 0;
                // Device-reported times get 1,000 ms added, both for the erase and for each
                // packet. Vector packet k goes to InterruptVectorTableStartAddress + k *
                // PackageLength, and the last packet is shortened to whatever remains.
                for (; index < vectorPackageCount; index++)
                {
                    int address = (int)index * param.PackageLength;
                    int length = param.PackageLength;
                    if (address + param.PackageLength > vector.Length)
                        length = vector.Length - address;
                    byte[] data = new byte[length];
                    Array.Copy(vector, address, data, 0, length);
                    address += (int)param.InterruptVectorTableStartAddress;
                    int retryTimes = 0;
                    // Each packet gets up to three attempts; a third failure throws code 5.
                    while (retryTimes < 3)
                    {
                        if (this.DownloadData((UInt32)address, data, param.PackageResponseTimeMilliSecond + 1000))
                        {
                            // Progress counts packets across both phases. With 2 vector packets
                            // and 4 image packets, the first vector packet reports 1 / 6 * 100,
                            // about 16.7.
                            float progressValue = ((float)index + 1) / (vectorPackageCount + packageCount) * 100;
                            func(100, progressValue);
                            break;
                        }
                        retryTimes++;
                    }
                    if (retryTimes >= 3)
                        throw new TallaViaException(5, "download ivt failed");
                }

                if (index == vectorPackageCount)
                {
                    //下载固件
                    index = 0;
                    for (; index < packageCount; index++)
                    {
                        int address = (int)index * param.PackageLength;
                        int length = param.PackageLength;
                        if (address + param.PackageLength > firmware.Length)
                            length = firmware.Length - address;
                        byte[] data = new byte[length];
                        Array.Copy(firmware, address, data, 0, length);
                        // Image packets are addressed from InnerFlashStartAddress. With 1,000
                        // bytes in 256-byte packets, the last packet goes to start + 768 and
                        // carries 232 bytes.
                        address += (int)param.InnerFlashStartAddress;
                        int retryTimes = 0;
                        while (retryTimes < 3)
                        {
                            if (this.DownloadData((UInt32)address, data, param.PackageResponseTimeMilliSecond + 1000))
                            {
                                // Adds the vector packet count so progress continues where the
                                // vector phase stopped, reaching 100 on the last image packet.
                                float progressValue = ((float)index + 1 + vectorPackageCount) / (vectorPackageCount + packageCount) * 100;
                                func(100, progressValue);
                                break;
                            }
                            retryTimes++;
                        }
                        // A third failure on any image packet throws code 6.
                        if (retryTimes >= 3)
                            throw new TallaViaException(6, "download flash failed");
                    }
                    if (index == packageCount)
                    {
                        //CRC校验
                        ushort vectorChecksum = 0, flashChecksum = 0;
                        // The vector range is queried only when a vector table was sent; otherwise
                        // its check passes on length alone. If either query fails, code 7 is
                        // thrown.
                        if ((vector.Length == 0 || this.GetFirmwareChecksum(param.InterruptVectorTableStartAddress, (uint)vector.Length, out vectorChecksum)) &&
                            this.GetFirmwareChecksum(param.InnerFlashStartAddress, (uint)firmware.Length, out flashChecksum))
                        {
                            // Each device CRC must equal CRC16 CCITT-FALSE over exactly the bytes
                            // sent for that range; a mismatch throws code 8.
                            bool vectorCheck = vector.Length == 0 || vectorChecksum == (ushort)CRC16.CCITT_FALSE.CheckSum(vector);
                            bool flashCheck = flashChecksum == (ushort)CRC16.CCITT_FALSE.CheckSum(firmware);
                            if (vectorCheck && flashCheck)
                            {
                                // Complete and ExitLoader must both succeed, or code 9 is thrown.
                                // Short-circuit evaluation skips ExitLoader when Complete fails.
                                if (this.Complete() && this.ExitLoader())
                                    return true;
                                else
                                    throw new TallaViaException(9, "complete failed");
                            }
                            else
                                throw new TallaViaException(8, "crc failed");
                        }
                        else
                            throw new TallaViaException(7, "get crc failed");
                    }
                }
            }
            else
                throw new TallaViaException(4, "erase flash failed");

            return false;
        }


    }

    /// <summary>
    /// Plain holder for the layout decoded by GetDownloadParams. Type 0 fills the package, timing,
    /// vector table and inner flash fields; other types fill the package, timing and external flash
    /// fields, leaving the rest at 0.
    /// </summary>
    public class CSTLoaderV2DownloadParams
    {
        private UInt16 _packageLength;
        public UInt16 PackageLength
        {
            get { return _packageLength; }
            set { _packageLength = value; }
        }

        private UInt16 _packageResponseTimeMilliSecond;
        public UInt16 PackageResponseTimeMilliSecond
        {
            get { return _packageResponseTimeMilliSecond; }
            set { _packageResponseTimeMilliSecond = value; }
        }

        private UInt16 _flashEraseResponseTimeMilliSecond;
        public UInt16 FlashEraseResponseTimeMilliSecond
        {
            get { return _flashEraseResponseTimeMilliSecond; }
            set { _flashEraseResponseTimeMilliSecond = value; }
        }

        private UInt32 _interruptVectorTableStartAddress;
        public UInt32 InterruptVectorTableStartAddress
        {
            get { return _interruptVectorTableStartAddress; }
            set { _interruptVectorTableStartAddress = value; }
        }

        private UInt32 _interruptVectorTableLength;
        public UInt32 InterruptVectorTableLength
        {
            get { return _interruptVectorTableLength; }
            set { _interruptVectorTableLength = value; }
        }

        /// <summary>
        /// A byte position in the firmware file where DownloadFirmware seeks to read the vector
        /// table; InnerFlashOffset_bin plays the same role for the image.
        /// </summary>
        private UInt32 _interruptVectorTableOffset_bin;
        public UInt32 InterruptVectorTableOffset_bin
        {
            get { return _interruptVectorTableOffset_bin; }
            set { _interruptVectorTableOffset_bin = value; }
        }

        private UInt32 _innerFlashStartAddress;
        public UInt32 InnerFlashStartAddress
        {
            get { return _innerFlashStartAddress; }
            set { _innerFlashStartAddress = value; }
        }

        private UInt32 _innerFlashLength;
        public UInt32 InnerFlashLength
        {
            get { return _innerFlashLength; }
            set { _innerFlashLength = value; }
        }

        private UInt32 _innerFlashOffset_bin;
        public UInt32 InnerFlashOffset_bin
        {
            get { return _innerFlashOffset_bin; }
            set { _innerFlashOffset_bin = value; }
        }

        /// <summary>
        /// These external flash fields are filled only for non-zero parameter types;
        /// DownloadFirmware requests type 0 and does not read them.
        /// </summary>
        private UInt32 _extFlashStartAddress;
        public UInt32 ExtFlashStartAddress
        {
            get { return _extFlashStartAddress; }
            set { _extFlashStartAddress = value; }
        }

        private UInt32 _extFlashLength;
        public UInt32 ExtFlashLength
        {
            get { return _extFlashLength; }
            set { _extFlashLength = value; }
        }

        private UInt32 _extFlashOffset_bin;
        public UInt32 ExtFlashOffset_bin
        {
            get { return _extFlashOffset_bin; }
            set { _extFlashOffset_bin = value; }
        }

    }
}
