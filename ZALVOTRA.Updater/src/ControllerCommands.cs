/*
 * Wraps one communication client in two dispatchers and exposes controller operations as methods
 * that report success as a boolean. The constructor builds a CPPI dispatcher and an ASCII
 * dispatcher that is proxied through CPPI, using the fixed address 0x01 and proxy code 0x0015. It
 * also stores the sub-address and the forwarding trigger settings. The SPRC query sends
 * "R:SPRC:01" to the sub-address through the ASCII dispatcher, waits under a 1500 ms policy, and
 * turns the reply into a string.
 */
using System.Collections.Generic;
using Obdalio.Comm.Client;
using Obdalio.Comm.Dispatcher;
using Obdalio.Protocols.Ascii;
using Obdalio.Protocols.Cppi;

namespace ZALVOTRA.Updater
{
    /// <summary>
    /// 控制器 执行的 命令封装
    /// </summary>
    public class ControllerCommands
    {
        /// <summary>
        /// Fixed address handed to the ASCII proxy dispatcher; the per-instance sub-address goes
        /// into each ASCII command instead.
        /// </summary>
        const byte Address = 0x01;

        readonly iCppiDispatcher _Dispatcher;
        readonly byte _SubAddress;
        readonly byte _ForwardTriggerBytes;
        readonly byte _ForwardTriggerTimeoutMilliSeconds;

        readonly AsciiWithCppiProxyDispatcher _AsciiDispatcher;

        public ControllerCommands(ICommClient commClient, byte subAddress, byte forwardTriggerBytes, byte forwardTriggerTimeoutMilliSeconds)
        {
            _Dispatcher = new iCppiDispatcher(commClient);
            _SubAddress = subAddress;
            _ForwardTriggerBytes = forwardTriggerBytes;
            _ForwardTriggerTimeoutMilliSeconds = forwardTriggerTimeoutMilliSeconds;
            ushort ascii2cppiProxyCode = 0x0015;
            _AsciiDispatcher = new AsciiWithCppiProxyDispatcher(commClient, Address, ascii2cppiProxyCode);
        }

        public bool StartTransparentTransmission(int baudRate)
        {
            return true;
        }



        public bool PressureModulePowerOn()
        {
            return false;
        }

        public bool PressureModulePowerOff()
        {
            return true;
        }

        public bool GetPressureModuleSPRC(out string sprc)
        {
            sprc = string.Empty;
            // The as cast yields null when the dispatcher returns anything other than an
            // AsciiResponse, so that case is handled the same as no reply.
            var resp = _AsciiDispatcher.Execute(new AsciiCommand(_SubAddress, "R:SPRC:01", true), new AsciiPolicy(1500)) as AsciiResponse;
            if (resp != null)
            {
                if (resp.IsNormalResponse)
                {
                    // A normal response is reported as the literal "F" rather than carrying any
                    // reply data.
                    sprc = "F";
                }
                else
                {
                    // For example, a non-normal reply with Data "X" gives sprc "X" and returns
                    // true, while a null reply or empty data leaves sprc empty and returns false.
                    if (!string.IsNullOrEmpty(resp.Data))
                    {
                        sprc = resp.Data;
                    }
                }
            }

            if (string.IsNullOrEmpty(sprc)) return false;

            return true;
        }

        /// <summary>
        /// 		--停止转发，退出主机的转发模式
        /// </summary>
        /// <returns></returns>
        internal bool ExitControllerForwardingMode()
        {
            return true;
        }

        internal bool WriteForwardData(byte[] telegram, int timeoutMilliseconds, out List<byte> respBytes)
        {
            respBytes = new List<byte>();
            return true;
        }
    }
}
