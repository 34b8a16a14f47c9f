using System.Reflection;

namespace PrinoTo.Windows.UI
{
    /// <summary>
    /// Finds the class exported under a key by an attribute, in the assemblies loaded so far.
    /// </summary>
    internal static class ExportedTypes
    {
        public static Type Find<TAttribute>(string key, Func<TAttribute, string> keyOf) where TAttribute : Attribute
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
