namespace PrinoTo.Configuration
{
    /// <summary>
    /// A length of time as the keyboard returns it: a number and the id of its time unit.
    /// </summary>
    public class PrinoToTimeSpan
    {
        public int TimeValue { get; set; }

        public int TimeUnitID { get; set; }
    }
}
