namespace PrinoTo.Models
{
    /// <summary>
    /// A date format of a serial-number identifier; Name is the format string.
    /// </summary>
    public class IdentifierStyle
    {
        public int IdentifierStyleID { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
