using Obdalio.Comm.Server;

namespace ZALVOTRA.Remote.Instruction
{
    /// <summary>
    /// An instruction set of the Remote: the built-in SCPI one or one loaded from a library.
    /// </summary>
    public interface IInstruction
    {
        void Initialize(string name);
        void Uninitialize();
        void SetParameters(string address);
        IProtocol CreateProtocol();
    }
}
