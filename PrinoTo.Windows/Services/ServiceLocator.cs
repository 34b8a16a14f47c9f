/*
 * Keeps one object per service type in a dictionary, and Register and Resolve both take _lock
 * around it. The private constructor stores the two UI visualizers first. Any other type is looked
 * up on its first Resolve by scanning the public classes of the loaded assemblies. A found
 * instance is stored, so later calls return that same object, while Register replaces whatever was
 * stored for its type.
 */
using System.Reflection;
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.UI;

namespace PrinoTo.Core.Services
{
    /// <summary>
    /// One instance per service type. An unregistered interface is served by the first public class
    /// with a parameterless constructor that implements it in the loaded assemblies; with none,
    /// Resolve gives null.
    /// </summary>
    public class ServiceLocator
    {
        public static ServiceLocator Instance { get; } = new ServiceLocator();

        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();
        private readonly object _lock = new object();

        private ServiceLocator()
        {
            Register<IUIVisualizer>(new UIVisualizer());
            Register<IUserControlVisualizer>(new UserControlVisualizer());
        }

        public void Register<T>(T service)
        {
            lock (_lock)
                _services[typeof(T)] = service;
        }

        public T Resolve<T>()
        {
            lock (_lock)
            {
                if (!_services.TryGetValue(typeof(T), out object service))
                {
                    // A miss is not stored, so every Resolve of a type with no implementation
                    // scans all assemblies again.
                    service = FindImplementation(typeof(T));
                    if (service != null)
                        _services[typeof(T)] = service;
                }
                return (T)service;
            }
        }

        private static object FindImplementation(Type serviceType)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                Type[] types;
                try
                {
                    // Only public types are listed, and an assembly whose types cannot be read is
                    // skipped rather than ending the search.
                    types = assembly.GetExportedTypes();
                }
                catch (Exception)
                {
                    continue;
                }
                // The first match in assembly order wins, and classes without a public
                // parameterless constructor are passed over.
                Type type = types.FirstOrDefault(t => t.IsClass && !t.IsAbstract && serviceType.IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null);
                if (type != null)
                    return Activator.CreateInstance(type);
            }
            return null;
        }
    }
}
