/*
 * Tests the protocol layer without opening a port: a CRC-16 check value, byte-order conversion,
 * and how the ASCII, universal text and CSTLoaderV2 commands build their telegrams and turn
 * received bytes into responses. Each test builds a command and compares its Telegram with
 * hand-built bytes, or feeds byte lists to Parse or to CSTLoaderV2Dispatcher.DataParse. Reply
 * builds device-side frames with the same BuildFrame the commands use.
 */
using System.Text;
using Obdalio.Check.CRC;
using Obdalio.DotNetEx;
using Obdalio.Protocols.Ascii;
using Obdalio.Protocols.CSTLoaderV2;
using Obdalio.Protocols.Universal;

namespace Comm.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void Crc16CcittFalseOfCheckString()
        {
            // 0x29B1 is the standard check value of CRC-16/CCITT-FALSE over the ASCII digits 1 to
            // 9.
            Assert.Equal(0x29B1, CRC16.CCITT_FALSE.CheckSum(Encoding.ASCII.GetBytes("123456789")));
        }

        [Fact]
        public void BitConverterHonoursByteOrder()
        {
            // 115200 is 0x0001C200: false puts the most significant byte first and true reverses
            // the order. The ToUInt calls read from offset 1 and use the same flag.
            Assert.Equal(new byte[] { 0x00, 0x01, 0xC2, 0x00 }, XBitConverter.GetBytes(115200, false));
            Assert.Equal(new byte[] { 0x00, 0xC2, 0x01, 0x00 }, XBitConverter.GetBytes(115200u, true));
            var bytes = new byte[] { 0xFF, 0x12, 0x34, 0x56, 0x78 };
            Assert.Equal(0x1234, XBitConverter.ToUInt16(bytes, 1, false));
            Assert.Equal(0x3412, XBitConverter.ToUInt16(bytes, 1, true));
            Assert.Equal(0x12345678u, XBitConverter.ToUInt32(bytes, 1, false));
            Assert.Equal(0x78563412u, XBitConverter.ToUInt32(bytes, 1, true));
        }

        [Fact]
        public void AsciiCommandFramesAndSplitsReply()
        {
            var cmd = new AsciiCommand(129, "R:OTEMP", false);
            // The address comes first and a colon follows it, then the command text, and CR LF
            // ends the telegram.
            Assert.Equal("129:R:OTEMP\r\n", Encoding.ASCII.GetString(cmd.Telegram));

            var partial = new List<byte>(Encoding.ASCII.GetBytes("129:23.5"));
            // The closing CR LF has not arrived yet, so the reply is incomplete and Parse returns
            // null.
            Assert.Null(cmd.Parse(partial, new AsciiPolicy(500)));

            partial.AddRange(Encoding.ASCII.GetBytes("C\r\n"));
            var normal = (AsciiResponse)cmd.Parse(partial, new AsciiPolicy(500));
            Assert.True(normal.IsNormalResponse);
            // The "129:" address prefix is stripped from Data, but the terminator is kept.
            Assert.Equal("23.5C\r\n", normal.Data);

            // A reply without the address prefix still parses, but it is marked not normal and
            // keeps its whole text.
            var other = (AsciiResponse)cmd.Parse(new List<byte>(Encoding.ASCII.GetBytes("ERR\r\n")), new AsciiPolicy(500));
            Assert.True(AsciiResponse.IsNullOrNotNormalResponse(other));
            Assert.Equal("ERR\r\n", other.Data);
        }

        [Fact]
        public void UniversalCommandSpaceDataSkipsLinesWithoutData()
        {
            var cmd = new iUniversalCommand(Encoding.ASCII.GetBytes("{F99RDD}\r\n\n"), new[] { '\r' });
            var received = new List<byte>(Encoding.ASCII.GetBytes("\n{F99RDD}\r\n{F00rdd 001;45.1;%rh}\r"));
            // The default style returns the first delimited line, here the echoed command, and
            // drops the leading LF.
            var line = (iUniversalResponse)cmd.Parse(received, new iUniversalPolicy(500));
            Assert.Equal("{F99RDD}", line.DataStr);
            // CommandSpaceData passes over lines with no space-separated data part and returns the
            // device's data line.
            var data = (iUniversalResponse)cmd.Parse(received, new iUniversalPolicy(500, iUniversalTextStyle.CommandSpaceData));
            Assert.Equal("{F00rdd 001;45.1;%rh}", data.DataStr);
        }

        [Fact]
        public void CstLoaderV2CommandBuildsFrame()
        {
            var cmd = new CSTLoaderV2Command(0xC0, 0x01, 0x05, new byte[] { 0x00, 0x01, 0xC2, 0x00 });
            // The frame is 0x7E, then the payload length 7 (three header bytes plus four data
            // bytes) in two bytes, low byte first, then the payload. The CRC over all the
            // preceding bytes ends the frame, high byte first.
            var body = new byte[] { 0x7E, 0x07, 0x00, 0xC0, 0x01, 0x05, 0x00, 0x01, 0xC2, 0x00 };
            ushort crc = CRC16.CCITT_FALSE.CheckSum(body);
            Assert.Equal(body.Concat(new[] { (byte)(crc >> 8), (byte)crc }).ToArray(), cmd.Telegram);
        }

        [Fact]
        public void CstLoaderV2ParseSkipsNoiseAndBrokenFrame()
        {
            byte[] good = Reply(0x03, 0x00, Encoding.ASCII.GetBytes("V2.1"));
            byte[] broken = Reply(0x03, 0x00, Encoding.ASCII.GetBytes("V9.9"));
            broken[broken.Length - 1] ^= 0xFF;

            // Two noise bytes and a frame whose last CRC byte is flipped come before the good
            // frame.
            var stream = new byte[] { 0x11, 0x22 }.Concat(broken).Concat(good).ToArray();
            var buffer = new List<byte>();
            int index = 0, headLength = 0;
            bool isHeadParsed = false, isLengthLowerParsed = false;
            CSTLoaderV2Response result = null;
            int fed = 0;
            foreach (var b in stream)
            {
                buffer.Add(b);
                fed++;
                // DataParse keeps its progress in the ref variables between calls, so they must
                // live across all the bytes of one stream.
                result = CSTLoaderV2Dispatcher.DataParse(buffer, ref index, ref isHeadParsed, ref isLengthLowerParsed, ref headLength);
                if (result != null)
                    break;
            }
            Assert.NotNull(result);
            // A result appears only on the last byte of the good frame, so the noise and the
            // broken frame gave nothing.
            Assert.Equal(stream.Length, fed);
            Assert.True(result.IsOK());
            Assert.Equal(0x03, result.Command);
            Assert.Equal("V2.1", Encoding.ASCII.GetString(result.Block));
            Assert.Empty(buffer);

            Assert.False(new CSTLoaderV2Response(new List<byte>(broken)).IsOK());
            // A reply with status 0x01 is not OK even though its CRC is valid.
            Assert.False(new CSTLoaderV2Response(new List<byte>(Reply(0x0A, 0x01, new byte[0]))).IsOK());
        }

        /// <summary>
        /// The payload starts 0x01, 0xC0, the command's two header bytes in reverse order, then the
        /// command, the status and the block.
        /// </summary>
        internal static byte[] Reply(byte command, byte status, byte[] block)
        {
            var payload = new List<byte> { 0x01, 0xC0, command, status };
            payload.AddRange(block);
            return CSTLoaderV2Command.BuildFrame(payload);
        }
    }
}
