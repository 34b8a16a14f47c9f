using ZALVOTRA.Common;

namespace Obdalio.Business
{
    public enum HTSignalCategory
    {
        Humidity = 30,
        Temperature = 20,
    }

    /// <summary>
    /// What a channel measures. Callers compare it with the older short names (Humd, Temp), cast
    /// HTSignalCategory to it and hand it on as the backend's ModuleType, so it is a value type with
    /// those conversions; the numbers are ModuleType's.
    /// </summary>
    public readonly struct SignalCategory : IEquatable<SignalCategory>
    {
        private readonly ModuleType _Value;

        private SignalCategory(ModuleType value)
        {
            _Value = value;
        }

        public static readonly SignalCategory Unkown = new SignalCategory(ModuleType.Unkown);
        public static readonly SignalCategory Pressure = new SignalCategory(ModuleType.Pressure);
        public static readonly SignalCategory Temperature = new SignalCategory(ModuleType.Temperature);
        public static readonly SignalCategory Temp = Temperature;
        public static readonly SignalCategory Humidity = new SignalCategory(ModuleType.Humidity);
        public static readonly SignalCategory Humd = Humidity;

        public static implicit operator ModuleType(SignalCategory signal) => signal._Value;
        public static explicit operator SignalCategory(HTSignalCategory signal) => new SignalCategory((ModuleType)(int)signal);
        public static bool operator ==(SignalCategory a, SignalCategory b) => a._Value == b._Value;
        public static bool operator !=(SignalCategory a, SignalCategory b) => a._Value != b._Value;

        public bool Equals(SignalCategory other) => _Value == other._Value;
        public override bool Equals(object obj) => obj is SignalCategory s && Equals(s);
        public override int GetHashCode() => (int)_Value;
        public override string ToString() => _Value.ToString();
    }
}
