namespace Obdalio.Comm.Dispatcher
{
    public interface ICommand
    {
        /// <summary>
        /// The bytes sent for this command.
        /// </summary>
        byte[] Telegram { get; }

        /// <summary>
        /// The response once the received bytes hold a complete one, else null.
        /// </summary>
        IResponse Parse(List<byte> received, IPolicy policy);
    }
}
