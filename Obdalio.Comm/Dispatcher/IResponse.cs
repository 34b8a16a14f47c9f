/*
 * Marks a parsed reply; it has no members, so a reply's content is read from its concrete type.
 */
namespace Obdalio.Comm.Dispatcher
{
    public interface IResponse
    {
    }
}
