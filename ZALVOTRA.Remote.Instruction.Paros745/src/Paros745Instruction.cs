/*
 * Puts the Paros 745 engine behind the Remote's instruction interface. Initialize builds the
 * engine only once, registers the command table and then starts the engine. Uninitialize removes
 * the commands, stops the engine and drops it. Each protocol it creates passes parsed request
 * lines to whichever engine exists at that moment.
 */
using Obdalio.Comm.Server;
using Paros745.Protocol;
using ZALVOTRA.Remote.Instruction.Paros745.Commands;

namespace ZALVOTRA.Remote.Instruction.Paros745
{
    /// <summary>
    /// The Paros 745 instruction set the Remote loads from this library.
    /// </summary>
    public class Paros745Instruction : IInstruction
    {
        PSI _PSI;
        readonly PSICommonCommand _Commands = new PSICommonCommand();

        public void Initialize(string name)
        {
            if (_PSI != null)
                return;
            _PSI = new PSI();
            // Commands are registered before the engine starts, so no queued line runs against an
            // empty table.
            _Commands.Initialize(_PSI);
            _PSI.Initialize();
        }

        public void Uninitialize()
        {
            if (_PSI == null)
                return;
            _Commands.UnInitialize(_PSI);
            _PSI.Uninitialize();
            _PSI = null;
        }

        public void SetParameters(string address)
        {
            if (_PSI != null)
                _PSI.Address = address;
        }

        public IProtocol CreateProtocol()
        {
            // The lambda reads the field at call time, so lines arriving before Initialize or
            // after Uninitialize are dropped.
            return new AsciiProtocol(requests => _PSI?.WriteToRequestQueue(requests));
        }
    }
}
