/*
 * A fixed set of calibration algorithm values, each a shared static instance built by the private
 * constructor from an integer ID and a display name. Instances compare and hash by ID alone, and
 * print as their name.
 */
namespace PrinoTo.Configuration
{
    /// <summary>
    /// Calibration algorithms; the IDs are those the calibration-parameter locators use.
    /// </summary>
    public class CalibrationAlgoType
    {
        public static readonly CalibrationAlgoType Unknown = new CalibrationAlgoType(-1, "Unknown");
        public static readonly CalibrationAlgoType None = new CalibrationAlgoType(0, "None");
        public static readonly CalibrationAlgoType Linear = new CalibrationAlgoType(1, "Linear");
        public static readonly CalibrationAlgoType ITS90 = new CalibrationAlgoType(2, "ITS90");
        public static readonly CalibrationAlgoType CVD = new CalibrationAlgoType(3, "CVD");
        public static readonly CalibrationAlgoType Polyomial = new CalibrationAlgoType(4, "Polynomial");
        public static readonly CalibrationAlgoType BTypeTC = new CalibrationAlgoType(5, "BTypeTC");
        public static readonly CalibrationAlgoType RefJoint = new CalibrationAlgoType(6, "RefJoint");

        /// <summary>
        /// Leaves ID at 0 and Name null, and Equals then treats such an instance as equal to None,
        /// since only ID is compared.
        /// </summary>
        public CalibrationAlgoType() { }

        private CalibrationAlgoType(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public int ID { get; set; }

        public string Name { get; set; }

        public override bool Equals(object obj)
        {
            // Name plays no part here: two instances with ID 3 are equal whatever their names.
            return obj is CalibrationAlgoType other && other.ID == ID;
        }

        public override int GetHashCode()
        {
            return ID;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
