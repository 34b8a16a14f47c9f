using System.Reflection;

namespace ZALVOTRA.Remote.Instruction
{
    public class InstructionInfo
    {
        public InstructionInfo(string name, string dllPath, IInstruction instruction)
        {
            Name = name;
            DllPath = dllPath;
            Instruction = instruction;
        }

        public string Name { get; }
        public string DllPath { get; }
        public IInstruction Instruction { get; }

        /// <summary>
        /// Loads the library (a relative path is taken from the program's folder) and creates its
        /// first public IInstruction class; null when there is no library or it cannot be used.
        /// </summary>
        public static IInstruction LoadInstruction(string name, string dllPath)
        {
            if (string.IsNullOrWhiteSpace(dllPath))
                return null;
            try
            {
                string path = Path.IsPathRooted(dllPath) ? dllPath : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllPath);
                Assembly assembly = Assembly.LoadFrom(path);
                Type type = assembly.GetExportedTypes().FirstOrDefault(t => typeof(IInstruction).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface);
                return type == null ? null : (IInstruction)Activator.CreateInstance(type);
            }
            catch (Exception ex)
            {
                Obdalio.Log.LogHelper.Error($"Load instruction {name} from {dllPath}: {ex.Message}");
                return null;
            }
        }
    }
}
