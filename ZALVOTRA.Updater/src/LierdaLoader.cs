/*
 * Drives a serial bootloader through a full firmware update. It resets the device and handshakes
 * at 4800 baud, then erases the whole flash and streams a text hex image in packets of at most 62
 * bytes. It then restarts the application and polls for a version reply. Each step sends one
 * command through the shared XSerialClient and judges the device by the length and a few fixed
 * bytes of the reply that Receive gathers. HandShake_HardReset must run before DownloadFirmware,
 * since LSDReset is what opens the port and LSDHandshake reopens it at the loader's baud rate.
 */
using Obdalio.Comm.Client;
using Obdalio.Log;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace ZALVOTRA.Updater
{
    #region 厉达Loader实现


    /// <summary>
    /// LSD系统加载器
    /// </summary>
    public class LierdaLoader
    {
        /// <summary>
        /// Serial client supplied by the owning upgrader; this class connects it, reconnects it and
        /// changes its baud rate, but never creates it.
        /// </summary>
        private readonly XSerialClient _Client;
        public LierdaLoader(XSerialClient commClient)
        {
            _Client = commClient;
        }

        /// <summary>
        /// LSD重启
        /// </summary>
        /// <returns></returns>
        private bool LSDReset()
        {
            // Opening the port here is what lets HandShake_HardReset start from a closed client,
            // because LSDHandshake only reconfigures a port that is already open.
            if (!_Client.IsOpen)
            {
                _Client.Connect();
            }
            byte[] bytes = new byte[]
            {
            0x88, 0x01, 0x55, 0x66, 0x77, 0x00
            };

            Send(bytes, 0, bytes.Length);
            // Idle timeout is off, so this waits the full 300 ms. Success needs exactly 8 bytes
            // with byte 6 equal to 0x10; a shorter or merged reply counts as failure.
            byte[] recvBytes = Receive(300, false);

            if (recvBytes != null && recvBytes.Length == 8
                && recvBytes[6] == 0x10)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// LSD握手
        /// </summary>
        /// <returns></returns>
        private bool LSDHandshake()
        {
            byte[] bytes = new byte[] { 0x80, 0x7F, 0x02, 0xFD, 0x22, 0x45, 0x00, 0x00 };
            // The checksum goes into the next-to-last slot and the last byte stays zero.
            bytes[bytes.Length - 2] = Xor(bytes);

            // The baud rate is set between Disconnect and Connect so that the reopened port runs
            // at 4800; a port that is already closed is left as it is.
            if (_Client.IsOpen)
            {
                _Client.Disconnect();
                _Client.Client.BaudRate = 4800;
                _Client.Connect();
            }

            Send(bytes, 0, bytes.Length);

            byte[] recvBytes = Receive(500, false);
            if (recvBytes != null && recvBytes.Length != 0)
            {
                string recvStr = System.Text.Encoding.ASCII.GetString(recvBytes, 0, recvBytes.Length);

                // Any reply whose ASCII text contains UPDATE, in any letter case, counts as a
                // successful handshake, even with other bytes around it.
                if (recvStr.ToUpper().Contains("UPDATE"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// LSD擦除整个FLASH内存
        /// </summary>
        /// <returns></returns>
        private bool LSDEraseChip()
        {
            byte[] bytes = new byte[] { 0x80, 0x7F, 0x02, 0xFD, 0x3A, 0x69, 0x00, 0x00 };
            bytes[bytes.Length - 2] = Xor(bytes);
            Send(bytes, 0, bytes.Length);

            // Idle timeout is off, so this waits the full 4 seconds. The reply must be exactly 12
            // bytes with 0x10 at index 4 and 0x30 at index 10.
            byte[] recvBytes = Receive(4000, false);//4800bps,花费时间较长

            if (recvBytes != null && recvBytes.Length == 12 && recvBytes[4] == 0x10 && recvBytes[10] == 0x30)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// LSD写FLASH
        /// </summary>
        /// <param name="address">地址</param>
        /// <param name="data">数据</param>
        /// <returns></returns>
        private bool LSDWriteFlash(ushort address, byte[] data)
        {
            byte[] array = data;
            // Odd-length data is padded with one 0xFF so the payload length is even; for example,
            // 5 bytes become 6, and the frame below is 6 + 9 = 15 bytes long.
            if (data.Length % 2 != 0)
            {
                array = new byte[data.Length + 1];
                Array.Copy(data, array, data.Length);
                array[array.Length - 1] = 0xFF;
            }

            // The length byte counts the two command bytes, the two address bytes and the payload,
            // so 6 payload bytes give 10, and its complement 0xF5 follows it.
            byte len = (byte)(array.Length + 4);//命令长度
            byte[] bytes = new byte[array.Length + 9];
            bytes[0] = 0x80;
            bytes[1] = 0x7F;
            bytes[2] = len;
            bytes[3] = (byte)~len;
            bytes[4] = 0x4D;
            bytes[5] = 0xA5;
            // The address goes out low byte first.
            bytes[6] = (byte)address;
            bytes[7] = (byte)(address >> 8);

            Array.Copy(array, 0, bytes, 8, array.Length);

            // Same checksum rule as Xor, but the result is stored in the last byte instead of the
            // next-to-last one.
            byte xor = bytes[0];
            for (int i = 1; i < bytes.Length - 1; i++)
                xor ^= bytes[i];
            bytes[bytes.Length - 1] = xor;

            Send(bytes, 0, bytes.Length);

            // Uses the idle timeout, so it returns 50 ms after the last byte arrives, or after
            // 1000 ms if nothing comes.
            byte[] recvBytes = Receive(1000);
            if (recvBytes != null && recvBytes.Length == 12 && recvBytes[4] == 0x10 && recvBytes[10] == 0x40)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 重启应用
        /// </summary>
        /// <returns></returns>
        private bool LSDRunApp()
        {
            byte[] bytes = new byte[] { 0x80, 0x7F, 0x02, 0xFD, 0xE5, 0xC6, 0x00, 0x00 };
            bytes[bytes.Length - 2] = Xor(bytes);
            Send(bytes, 0, bytes.Length);

            // Accepted only as a 12-byte reply with 0x10 at index 4 and 0x70 at index 10, after a
            // full 500 ms wait.
            byte[] recvBytes = Receive(500, false);
            if (recvBytes != null && recvBytes.Length == 12 && recvBytes[4] == 0x10 && recvBytes[10] == 0x70)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 0xFF:R:OVER
        /// F:OVER:2.12.02.3:000007:1
        /// </summary>
        /// <returns></returns>
        private bool GetVersion()
        {
            // Plain ASCII text with a trailing NUL, not a framed command.
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes("255:R:OVER\0");
            Send(bytes, 0, bytes.Length);

            byte[] recvBytes = Receive(1500, false);
            if (recvBytes != null && recvBytes.Length != 0)
            {
                string recvStr = System.Text.Encoding.ASCII.GetString(recvBytes, 0, recvBytes.Length);
                
                string versionStr = recvStr.Trim();

                if (versionStr.Contains("F:OVER"))
                {
                    string[] sArray = versionStr.Split(':');
                    if (sArray != null && sArray.Length > 3)
                    {
                        return true;
                    }
                }

            }

            return false;
        }

        /// <summary>
        /// 握手失败，复位
        /// </summary>
        /// <returns></returns>
        public bool HandShake_HardReset()
        {
            // Up to 10 rounds of reset then handshake, 20 ms apart; the reset result is ignored
            // and only the handshake decides.
            for (int i = 0; i < 10; i++)
            {
                LSDReset();
                if (LSDHandshake())
                {
                    return true;
                }

                Thread.Sleep(20);
            }

            LogHelper.Info(" 握手失败");
            return false;
        }

        /// <summary>
        /// 下载安装包
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="func"></param>
        /// <returns></returns>
        public bool DownloadFirmware(string fileName, Func<double, double, double> func)
        {
            // Every failure throws IWareException with its own code: 3 for erase, 8 for write, 6
            // for restart and 7 for the version check. This method therefore either returns true
            // or throws.
            if (!LSDEraseChip())
            {
                throw new IWareException(3, "Erase Chip Failed !");
            }

            if (!DownloadData(fileName, func))
            {
                throw new IWareException(8, "Write Firmware Failed !");
            }

            if (!LSDRunApp()) 
            {
                throw new IWareException(6, "Re-start the application Failed !");
            }

            // Gives the restarted application three chances to answer the version query, with a
            // 500 ms wait before each.
            for (int i = 0; i < 3; i++)
            {
                Thread.Sleep(500);
                if (GetVersion())
                {
                    return true;
                }
            }
            throw new IWareException(7, "Check Firmversion Failed !");
        }

        /// <summary>
        /// 下载安装包
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool DownloadData(string fileName, Func<double, double, double> func)
        {
            // Loads the whole image file into memory and treats it as ASCII text.
            FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read);
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, data.Length);
            stream.Close();

            string text = System.Text.Encoding.ASCII.GetString(data, 0, data.Length);
            text = text.Replace("\r", string.Empty);
            // Removes trailing newlines and q characters, then each @ starts a segment. A
            // segment's first line is a hex address and the following lines are space-separated
            // hex bytes. An empty piece before a leading @ fails the address parse and is skipped.
            text = text.TrimEnd(new char[] { '\n', 'q' });
            string[] strArray = text.Split(new char[] { '@' });

            if (strArray == null || strArray.Length == 0)
                return false;

            List<LSDFlashSegment> list = new List<LSDFlashSegment>();

            foreach (string str in strArray)
            {
                string[] strs = str.Trim().Split(new char[] { '\n' });

                if (strs == null || strs.Length == 0)
                    return false;

                // Joins the byte lines so that bytes spread over several lines parse the same way.
                // Tokens that are not valid hex bytes, including empty ones from double spaces,
                // are dropped below.
                string[] bytes = string.Join(" ", strs, 1, strs.Length - 1).Split(' ');
                if (bytes == null || bytes.Length == 0)
                    continue;

                // Segments without a valid 16-bit hex address, such as 10000, are skipped
                // entirely.
                if (!UshortTryParse(strs[0], NumberStyles.HexNumber, out ushort address))
                    continue;

                LSDFlashSegment segment = new LSDFlashSegment();
                segment.Address = address;
                for (int i = 0; i < bytes.Length; i++)
                {
                    if (ByteTryParse(bytes[i], NumberStyles.HexNumber, out byte _byte))
                    {
                        segment.Block.Add(_byte);
                    }
                }

                list.Add(segment);
            }


            // Packet payload limit in bytes; packets never span two segments.
            byte len = 62;

            // 计算总包数（可显示进度）
            int totalpackagesCount = 0;
            int packageCount = 0;
            foreach (var item in list)
            {
                // Ceiling division: a 130-byte segment gives 129 / 62 + 1 = 3 packets of 62, 62
                // and 6 bytes.
                int count = (item.Block.Count - 1) / len + 1;

                totalpackagesCount += count;
            }

            //将包发送，每次发送，发送62字节数据
            for (int i = 0; i < list.Count; i++)
            {
                // 取出要发送的地址
                ushort sendAddress = list[i].Address;

                // 保证每次发送的数据不跨Block，也就是按照最小量进行发送。保证自动重发的时候数据量不会太大。
                while (list[i].Block.Count > 0)
                {
                    // 每次要发送的量小于等于len
                    int realReadLen = len;

                    // 如果一个block剩余量小于len，按照剩余量发送
                    if (list[i].Block.Count < len)
                        realReadLen = list[i].Block.Count;

                    // 复制出这次发送的内容
                    byte[] array = new byte[realReadLen];
                    list[i].Block.CopyTo(0, array, 0, array.Length);

                    // 移掉
                    list[i].Block.RemoveRange(0, array.Length);

                    // 发送
                    int retryCount = 0;
                    // Each packet is tried at most four times; the fourth consecutive failure
                    // makes retryCount 4 and aborts the whole download with false.
                    while (true)
                    {
                        if (!LSDWriteFlash(sendAddress, array))
                        {
                            retryCount++;
                            if (retryCount > 3)
                                return false;

                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // 下一次发送地址
                    sendAddress = (ushort)(sendAddress + array.Length);

                    // 包头
                    packageCount++;
                    // 进度
                    double step = packageCount / (double)totalpackagesCount * 100;
                    // Progress is reported as func(100, percent) after each acknowledged packet,
                    // and the return value is ignored.
                    func.Invoke(100, step);
                }

            }

            return true;
        }

        /// <summary>
        /// 异或
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private static byte Xor(byte[] bytes)
        {
            // XORs every byte except the last; callers place the result in the next-to-last slot,
            // which is still zero when this runs.
            byte value = bytes[0];
            for (int i = 1; i < bytes.Length - 1; i++)
            {
                value ^= bytes[i];
            }

            return value;
        }

        /// <summary>
        /// Returns false with value 0 on any parse exception; with HexNumber, 1F gives 31 and FFFF
        /// is the largest accepted value.
        /// </summary>
        private static bool UshortTryParse(string str, NumberStyles style, out ushort value)
        {
            value = 0;
            try
            {
                value = ushort.Parse(str, style);
                return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Same pattern for one byte: FF parses, while 100 overflows and returns false.
        /// </summary>
        private static bool ByteTryParse(string str, NumberStyles style, out byte value)
        {
            value = 0;
            try
            {
                value = byte.Parse(str, style);
                return true;
            }
            catch
            {
            }

            return false;
        }

        private void Send(byte[] buffer, int offset, int size)
        {
            _Client.Send(buffer, offset, size);
        }

        /// <summary>
        /// Polls every 10 ms and never returns null, only an empty array on silence. With idle
        /// timeout on, it ends 50 ms (by default) after the last byte. With it off, or before any
        /// byte arrives, it ends when the overall timeout passes, so callers that turn idle timeout
        /// off always wait the full time.
        /// </summary>
        private byte[] Receive(int timeOutMilliseconds, bool isReceiveIdleTiemOut = true, int receiveIdleTimeOutMilliseconds = 50)
        {
            List<byte> bytelst = new List<byte>();
            DateTime beginDateTime = DateTime.Now;
            DateTime dataArrivalDateTime = DateTime.Now;
            bool flag = false;

            while (true)
            {
                Thread.Sleep(10);
                if (_Client.Available > 0)
                {
                    byte[] buffer = new byte[_Client.Available];
                    int readed = _Client.Receive(buffer, 0, buffer.Length);

                    if (readed > 0)
                    {
                        for (int i = 0; i < readed; i++)
                        {
                            bytelst.Add(buffer[i]);
                        }
                        dataArrivalDateTime = DateTime.Now;
                        flag = true;
                    }
                }

                if (isReceiveIdleTiemOut & flag)
                {
                    // 数据已经收到一部分，且用户要求为空闲超时
                    if ((DateTime.Now - dataArrivalDateTime).TotalMilliseconds > receiveIdleTimeOutMilliseconds)
                    {
                        break;
                    }
                }
                else
                {
                    if ((DateTime.Now - beginDateTime).TotalMilliseconds > timeOutMilliseconds)
                    {
                        break;
                    }
                }
            }

            return bytelst.ToArray();
        }

        /// <summary>
        /// One parsed address and its bytes; DownloadData drains Block from the front as packets
        /// are sent.
        /// </summary>
        private class LSDFlashSegment
        {
            public ushort Address
            {
                get { return address; }
                set { address = value; }
            }

            public List<byte> Block
            {
                get { return block; }
                set { block = value; }
            }

            private ushort address = 0;

            private List<byte> block = new List<byte>();
        }
    }
    #endregion
}
