namespace ZALVOTRA.Updater
{
    public class UpgradeOption
    {
        /// <summary>
        /// True when the firmware goes through the controller's forwarding mode instead of the
        /// module's own port.
        /// </summary>
        public bool IsForward { get; private set; }

        public UpgradeOption(bool isForward)
        {
            IsForward = isForward;
        }
    }
}
