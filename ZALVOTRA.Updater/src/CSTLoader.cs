/*
 * Runs a firmware update over a serial link using a plain-text bootloader exchange.
 * HandShake_HardReset opens the port at 115200 if it is closed and waits for the device to answer
 * the update request. It then reads the bootloader version line and records the chip family in two
 * fields. DownloadFirmware depends on those fields: it uses the erase timeout while waiting for
 * the erase echo and the chip family when computing the local CRC. The image is streamed in
 * 120-byte writes, a seven-byte reply carrying the device CRC decides success, and each failure
 * throws TallaViaException with a stage code from 1 to 5.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.IO;
using Obdalio.Comm.Client;
using System.IO.Ports;
using Obdalio.Check.CRC;
using Obdalio.Log;
using System.Text.RegularExpressions;

namespace ZALVOTRA.Updater
{
    /// <summary>
    /// Drives the text-based bootloader protocol. Failures throw TallaViaException with a numeric
    /// stage code.
    /// </summary>
    public class CSTLoader
    {
        /// <summary>
        /// Every read, write, timeout change and buffer discard in this class goes through this
        /// single client.
        /// </summary>
        private XSerialClient _Client;

        public CSTLoader(XSerialClient commClient)
        {
            _Client = commClient;
        }

        /// <summary>
        /// Chip family detected during the handshake: 0 unless the version reply contains LPC546XX,
        /// which sets 1. GetLocalCRC picks its skipped window from this value.
        /// </summary>
        private int _MCUType = 0;

        /// <summary>
        /// Seconds DownloadFirmware waits for the erase echo; the handshake raises it to 12 for the
        /// LPC546XX family.
        /// </summary>
        private int _ChipErasedTimeoutSeconds = 5;

        /// <summary>
        /// 握手
        /// </summary>
        public bool HandShake_HardReset()
        {
            // Resets both detected values so that results from an earlier session do not carry
            // over to the device now connected.
            _MCUType = 0;
            _ChipErasedTimeoutSeconds = 5;

            var now = DateTime.Now;
            if (!this._Client.IsOpen)
            {
                this._Client.Client.BaudRate = 115200;
                this._Client.Connect();
            }
            // Sends the update request roughly every millisecond and scans whatever has arrived
            // for '!'. If it is still missing after 5 seconds, stage code 1 is thrown.
            while (true)
            {
                Write("Update\r\n");
                Thread.Sleep(1);
                string data = ReadExisting();
                if (data.IndexOf("!") != -1)
                {
                    LogHelper.Info("CDP TallaVia", "Received." + data);
                    LogHelper.Info("CDP TallaVia", "firmware update: Handshake done.");
                    break;
                }

                //超时
                if ((DateTime.Now - now).TotalSeconds > 5)
                {
                    LogHelper.Info("CDP TallaVia", "firmware update: Handshake timeout.");
                    throw new TallaViaException(1, "CDP Handshake timeout.");
                }
            }

            //Bootloader
            Thread.Sleep(100);
            // The 100 ms pause lets the handshake answer finish arriving. A new 5-second window
            // then starts, and with the one-second waits below about five version queries fit
            // before stage code 2.
            now = DateTime.Now;
            while (true)
            {
                // Each query waits one second for the full version line. The IndexOf test
                // matches the device type at any position, including position 0.
                Write("?\r\n");
                Thread.Sleep(1000);
                string data = ReadExisting();
                if (!string.IsNullOrEmpty(data))
                {
                    if (data.IndexOf("LPC546XX") >= 0)
                    {
                        _MCUType = 1;
                        _ChipErasedTimeoutSeconds = 12;
                    }

                    // Only a reply matching the version pattern ends the loop; anything else is
                    // logged and the query repeats. The chip family check above runs first, so it
                    // is recorded even from a reply that does not match.
                    if (Regex.IsMatch(data, "^.*V|v\\d{2}.\\d{2}$"))
                    {
                        LogHelper.Info("CDP TallaVia", "firmware update:Handshake Successfull.");
                        LogHelper.Info("CDP TallaVia", string.Format("Bootloader:{0}", data));
                        break;
                    }
                    else
                        LogHelper.Info("CDP TallaVia", string.Format("Bootloader Unkow:{0}", data));
                }

                if ((DateTime.Now - now).TotalSeconds > 5)
                {
                    LogHelper.Info("CDP TallaVia", "firmware update:Handshake Failed.");
                    throw new TallaViaException(2, "CDP Handshake Failed.");
                }
            }
            return true;

        }



        /// <summary>
        /// 下载固件
        /// </summary>
        public bool DownloadFirmware(string fileName, Func<double, double, double> func)
        {
            Thread.Sleep(200);

            // Sending '#' starts the chip erase, and the device echoes '#' when it is done. The
            // wait limit is the erase timeout chosen by the handshake, so HandShake_HardReset must
            // run first for LPC546XX parts to get 12 seconds; a timeout throws stage code 3.
            Write("#\r\n");
            var now = DateTime.Now;
            while (true)
            {
                Thread.Sleep(100);
                string data = ReadExisting();
                if (data.IndexOf("#") != -1)
                {
                    break;
                }
                if ((DateTime.Now - now).TotalSeconds > _ChipErasedTimeoutSeconds)
                {
                    throw new TallaViaException(3, "CDP Erase chip failed.");
                }
            }

            //解析文体文件
            FileStream sr = File.Open(fileName, FileMode.Open, FileAccess.Read);
            // The whole image is held in memory because it is sent in slices and later hashed by
            // GetLocalCRC.
            byte[] buffer = new byte[sr.Length];
            sr.Read(buffer, 0, buffer.Length);
            sr.Close();

            Thread.Sleep(500);

            // Clears bytes left over from the erase exchange so that they are not mixed into the
            // CRC reply read after sending.
            DiscardInBuffer();
            DiscardOutBuffer();

            // The write timeout scales with image size: a 50,000-byte file gives 10,000.
            SetWriteTimeout(buffer.Length / 5);

            //下载固件
            int packageSize = 120;
            // Ceiling division: a 250-byte image gives (249 / 120) + 1 = 3 packages of 120, 120
            // and 10 bytes, with the last one trimmed by the size check below.
            int packageTotal = (buffer.Length - 1) / packageSize + 1;
            int index = 0;
            for (int i = 0; i < packageTotal; i++)
            {
                int size = packageSize;
                if (index + packageSize > buffer.Length)
                    size = buffer.Length - index;

                Write(buffer, index, size);
                // A short pause after each slice paces the stream for the device; no per-slice
                // acknowledgement is read.
                Thread.Sleep(6);

                index += size;

                double progressValue = ((double)index / (double)buffer.Length) * 100.0;
                // Progress is passed as (total 100, percent sent). For a 250-byte image, the first
                // package reports 48.
                func(100, progressValue);
            }

            Thread.Sleep(1000);

            //校验
            var end = DateTime.Now;
            List<byte> back = new List<byte>();
            // Collects reply bytes until at least seven are held or 10 seconds pass, polling
            // without sleeping.
            while (true)
            {
                while (_Client.Available > 0)
                {
                    byte b = (byte)_Client.ReceiveByte();
                    back.Add(b);
                }
                if (back.Count >= 7 || (DateTime.Now - end).TotalSeconds > 10)
                {
                    break;
                }
            }

            // The reply frame is: byte 0 unchecked, 0xAA 0x55, the device CRC high byte then low
            // byte, then 0x55 0xAA. A short or misframed reply gives stage code 5, and a
            // mismatched CRC gives stage code 4.
            if (back.Count >= 7 && back[1] == 0xAA && back[2] == 0x55 && back[5] == 0x55 && back[6] == 0xAA)
            {
                ushort crc = GetLocalCRC(buffer, _MCUType);
                ushort checkCrc = (ushort)((back[3] << 8) | back[4]);
                if (crc != checkCrc)
                {
                    throw new TallaViaException(4, "CDP CRC error.");
                }
            }
            else
            {
                throw new TallaViaException(5, "CDP error.");
            }

            return true;
        }

        /// <summary>
        /// Computes CRC16 CCITT-FALSE over the image with a gap removed: the first ivtLength bytes
        /// are kept, bytes up to ivtOffset are skipped, and the rest follows. With the default
        /// window and a 10,000-byte image, length = 10000 - 4352 + 255 = 5903. Null or empty input
        /// returns 0, as does an image too short to give a positive length.
        /// </summary>
        private static ushort GetLocalCRC(byte[] buffer, int mcuType)
        {
            if (buffer == null || buffer.Length == 0)
                return 0;
            int ivtLength = 0x00FF;
            int ivtOffset = 0x1100;
            switch (mcuType)
            {
                case 0x01:
                    ivtLength = 0x01FF;
                    ivtOffset = 0x2200;
                    break;
                case 0x02:
                    ivtLength = 0x01FF;
                    ivtOffset = 0x1200;
                    break;
                default:
                    break;
            }
            int length = buffer.Length - ivtOffset + ivtLength;
            if (length <= 0)
                return 0;

            byte[] ivt = new byte[length];

            Array.Copy(buffer, 0, ivt, 0, ivtLength);
            Array.Copy(buffer, ivtOffset, ivt, ivtLength, buffer.Length - ivtOffset);

            ushort crc = (ushort)CRC16.CCITT_FALSE.CheckSum(ivt);
            return crc;

        }


        private void SetWriteTimeout(int value)
        {
            _Client.Client.WriteTimeout = value;
        }

        private void Write(string data)
        {
            byte[] body = System.Text.Encoding.ASCII.GetBytes(data);
            _Client.Send(body);
        }

        private void Write(byte[] buffer, int offset, int size)
        {
            _Client.Send(buffer, offset, size);
        }

        private string ReadExisting()
        {
            if (_Client.Available > 0)
            {
                // Reads exactly the bytes already buffered and decodes them as ASCII. Each call
                // therefore returns only what arrived since the previous read, or an empty string
                // when nothing is waiting.
                byte[] bytes = new byte[_Client.Available];

                _Client.Receive(bytes, 0, bytes.Length);
                return System.Text.Encoding.ASCII.GetString(bytes, 0, bytes.Length);
            }
            else
                return string.Empty;
        }

        private void DiscardInBuffer()
        {
            _Client.DiscardInputBuffer();
        }

        private void DiscardOutBuffer()
        {
            _Client.DiscardOutputBuffer();
        }
    }
}
