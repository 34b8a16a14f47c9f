// Stand-in for Prism.Ioc (Prism.Core, not served here): registrations and resolution by constructor.
using System.Reflection;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    public interface IContainerRegistry
    {
        IContainerRegistry Register(Type from, Type to);
        IContainerRegistry RegisterInstance(Type type, object instance);
    }

    public interface IContainerExtension : IContainerProvider, IContainerRegistry
    {
    }

    public static class IContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));
    }

    /// <summary>Builds an unregistered class through its public constructor with the most parameters.</summary>
    public class ContainerExtension : IContainerExtension
    {
        private readonly Dictionary<Type, Type> _types = new Dictionary<Type, Type>();
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public IContainerRegistry Register(Type from, Type to)
        {
            _types[from] = to;
            return this;
        }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            _instances[type] = instance;
            return this;
        }

        public object Resolve(Type type)
        {
            if (_instances.TryGetValue(type, out object instance))
                return instance;
            if (_types.TryGetValue(type, out Type mapped))
                type = mapped;
            ConstructorInfo ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (ctor == null)
                throw new InvalidOperationException("No public constructor on " + type.FullName + ".");
            object[] args = ctor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            return ctor.Invoke(args);
        }
    }
}
