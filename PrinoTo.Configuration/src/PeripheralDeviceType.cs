namespace PrinoTo.Configuration
{
    /// <summary>
    /// The kind of device a task was calibrated with, known by its id.
    /// </summary>
    public class PeripheralDeviceType
    {
        public PeripheralDeviceType(int id)
        {
            ID = id;
        }

        public int ID { get; private set; }

        public static PeripheralDeviceType Parse(int id)
        {
            return new PeripheralDeviceType(id);
        }

        public override bool Equals(object obj)
        {
            return obj is PeripheralDeviceType other && other.ID == ID;
        }

        public override int GetHashCode()
        {
            return ID;
        }
    }
}
