using Obdalio.Comm.Client;

namespace Obdalio.Comm.Dispatcher
{
    /// <summary>
    /// Sends one command over a client and waits for its response under a policy.
    /// </summary>
    public interface IDispatcher
    {
        ICommClient Client { get; }

        /// <summary>
        /// Used by Execute(command) and whenever a null policy is passed.
        /// </summary>
        IPolicy DefaultPolicy { get; set; }

        IResponse Execute(ICommand command);

        /// <summary>
        /// The response, or null when none came within the policy's timeout.
        /// </summary>
        IResponse Execute(ICommand command, IPolicy policy);
    }
}
