namespace ZALVOTRA.Updater
{
    /// <summary>
    /// A failed firmware step; ExceptionCode tells which stage failed.
    /// </summary>
    public class IWareException : Exception
    {
        public int ExceptionCode { get; private set; }

        public IWareException(int exceptionCode, string message)
            : base(message)
        {
            ExceptionCode = exceptionCode;
        }
    }
}
