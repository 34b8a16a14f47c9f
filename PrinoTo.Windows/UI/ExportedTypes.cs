using System.Collections.Concurrent;
using System.Reflection;

namespace PrinoTo.Windows.UI
{
    /// <summary>
    /// Finds the class exported under a key by an attribute, in the assemblies loaded so far; a class
    /// once found is remembered, so showing a window again does not search every loaded type.
    /// </summary>
    internal static class ExportedTypes
    {
        private static readonly ConcurrentDictionary<(Type, string), Type> Found = new ConcurrentDictionary<(Type, string), Type>();

        public static Type Find<TAttribute>(string key, Func<TAttribute, string> keyOf) where TAttribute : Attribute
        {
            return Found.GetOrAdd((typeof(TAttribute), key), _ => Search(key, keyOf));
        }

        private static Type Search<TAttribute>(string key, Func<TAttribute, string> keyOf) where TAttribute : Attribute
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types)
                {
                    var attribute = type.GetCustomAttribute<TAttribute>(false);
                    if (attribute != null && keyOf(attribute) == key)
                        return type;
                }
            }
            throw new KeyNotFoundException("Nothing is exported under the key '" + key + "'.");
        }
    }
}
