/*
 * Builds a loader request frame once in the constructor and keeps it as Telegram; Parse hands the
 * received bytes to CSTLoaderV2Dispatcher.DataParse with fresh parser state. BuildFrame is public
 * and static, so a frame can also be built from any payload.
 */
using Obdalio.Check.CRC;
using Obdalio.Comm.Dispatcher;
using Obdalio.DotNetEx;

namespace Obdalio.Protocols.CSTLoaderV2
{
    /// <summary>
    /// Loader frame: Head, payload length (2 bytes, low byte first), payload, check (CRC16/CCITT-
    /// FALSE of Head, length and payload, big-endian). A request's payload is master address,
    /// slave address, command code, block.
    /// </summary>
    public class CSTLoaderV2Command : ICommand
    {
        public const byte Head = 0x7E;

        public byte MasterAddress { get; private set; }

        public byte SlaveAddress { get; private set; }

        public byte Command { get; private set; }

        public byte[] Block { get; private set; }

        public byte[] Telegram { get; private set; }

        public CSTLoaderV2Command(byte masterAddress, byte slaveAddress, byte command, byte[] block = null)
        {
            MasterAddress = masterAddress;
            SlaveAddress = slaveAddress;
            Command = command;
            // A missing block becomes empty, so the payload is then just the three address and
            // command bytes.
            Block = block ?? new byte[0];
            var payload = new List<byte> { masterAddress, slaveAddress, command };
            payload.AddRange(Block);
            Telegram = BuildFrame(payload);
        }

        public static byte[] BuildFrame(List<byte> payload)
        {
            // Length low byte first. Example: a 3-byte payload gives 7E 03 00 before the payload.
            var frame = new List<byte> { Head, (byte)payload.Count, (byte)(payload.Count >> 8) };
            frame.AddRange(payload);
            // The CRC covers head, length and payload, everything in the frame so far, and is
            // appended high byte first.
            frame.AddRange(XBitConverter.GetBytes(CRC16.CCITT_FALSE.CheckSum(frame.ToArray()), false));
            return frame.ToArray();
        }

        public IResponse Parse(List<byte> received, IPolicy policy)
        {
            int index = 0;
            bool isHeadParsed = false;
            bool isLengthLowerParsed = false;
            int headLength = 0;
            // Passes a copy of the received bytes with state set to nothing parsed yet, so each
            // call parses from the start of the collected data.
            return CSTLoaderV2Dispatcher.DataParse(new List<byte>(received), ref index, ref isHeadParsed, ref isLengthLowerParsed, ref headLength);
        }
    }
}
