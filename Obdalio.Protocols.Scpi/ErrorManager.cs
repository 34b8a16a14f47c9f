using System.ComponentModel;
using System.Reflection;

namespace Obdalio.Protocols.Scpi
{
    /// <summary>
    /// The SCPI error queue: errors are read oldest first as <c>code,"text"</c>; an empty queue
    /// answers <c>0,"No error"</c>. Texts come from registered error enums (Description or name).
    /// </summary>
    public class ErrorManager
    {
        public const int NoError = 0;
        public const int UndefinedHeader = -113;
        public const int ExecutionError = -200;

        readonly Dictionary<int, string> _Texts = new Dictionary<int, string>
        {
            { NoError, "No error" },
            { UndefinedHeader, "Undefined header" },
            { ExecutionError, "Execution error" },
        };
        readonly Queue<string> _Queue = new Queue<string>();

        public void RegisterErrors<T>() where T : struct, Enum
        {
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                string text = field.GetCustomAttribute<DescriptionAttribute>()?.Description ?? field.Name;
                lock (_Queue)
                    _Texts[Convert.ToInt32(field.GetValue(null))] = text;
            }
        }

        public void AddError(int code)
        {
            lock (_Queue)
            {
                _Texts.TryGetValue(code, out string text);
                _Queue.Enqueue($"{code},\"{text}\"");
            }
        }

        public string GetNextError()
        {
            lock (_Queue)
            {
                if (_Queue.Count > 0)
                    return _Queue.Dequeue();
                return $"{NoError},\"{_Texts[NoError]}\"";
            }
        }

        public void Clear()
        {
            lock (_Queue)
                _Queue.Clear();
        }
    }
}
