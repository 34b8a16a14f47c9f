namespace ZALVOTRA.Updater
{
    /// <summary>
    /// A failed step of the CST / CST V2 loaders.
    /// </summary>
    public class TallaViaException : IWareException
    {
        public TallaViaException(int exceptionCode, string message)
            : base(exceptionCode, message)
        {
        }
    }
}
