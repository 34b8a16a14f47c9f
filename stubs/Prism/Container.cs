// Stand-in for Prism.Ioc (Prism.Core, not served here): a container that builds the class asked for
// (ZALVOTRA.ShutdownTool registers nothing and resolves only its shell, which has a parameterless constructor).
namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    public interface IContainerRegistry
    {
    }

    public static class IContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));
    }

    public class ContainerExtension : IContainerProvider, IContainerRegistry
    {
        public object Resolve(Type type)
        {
            return Activator.CreateInstance(type);
        }
    }
}
