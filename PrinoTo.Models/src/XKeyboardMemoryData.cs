/*
 * Stores one keyboard memory entry, a memory type and its value, as an Entity whose properties are
 * assigned through SetPropertyValue. GetAttributes serializes the whole object to a string with
 * JsonSerializerHelper.
 */
using PrinoTo.MaterialDesignThemesBase;
using PrinoTo.Utils;

namespace PrinoTo.Models
{
    /// <summary>
    /// 键盘模拟恒
    /// </summary>
    public class XKeyboardMemoryData : Entity
    {
        /// <summary>
        /// 内存类型
        /// </summary>
        KeyboardMemoryType _MemoryType;
        public KeyboardMemoryType MemoryType
        {
            get => _MemoryType;
            set => SetPropertyValue(ref _MemoryType, value, () => MemoryType);
        }

        /// <summary>
        /// 内存值
        /// </summary>
        string _MemoryValue;
        public string MemoryValue
        {
            get => _MemoryValue;
            set => SetPropertyValue(ref _MemoryValue, value, () => MemoryValue);
        }

        public override string GetAttributes()
        {
            return JsonSerializerHelper.SerializeToString(this);
        }
    }
}
