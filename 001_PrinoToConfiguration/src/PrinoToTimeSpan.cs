namespace PrinoTo.Configuration
{
    /// <summary>
    /// A length of time as a number and its unit.
    /// </summary>
    public class PrinoToTimeSpan
    {
        public PrinoToTimeSpan() { }

        public PrinoToTimeSpan(double value, TimeQuantumUnitEnum unit)
        {
            Value = value;
            Unit = unit;
        }

        public double Value { get; set; }

        public TimeQuantumUnitEnum Unit { get; set; }

        public TimeSpan ToTimeSpan()
        {
            switch (Unit)
            {
                case TimeQuantumUnitEnum.Second: return TimeSpan.FromSeconds(Value);
                case TimeQuantumUnitEnum.Minute: return TimeSpan.FromMinutes(Value);
                case TimeQuantumUnitEnum.Hour: return TimeSpan.FromHours(Value);
                default: return TimeSpan.Zero;
            }
        }

        public override string ToString()
        {
            return Value + " " + Unit;
        }
    }
}
