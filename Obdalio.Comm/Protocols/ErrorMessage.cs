namespace Obdalio.Protocols
{
    /// <summary>
    /// Error code and text of a failed protocol job.
    /// </summary>
    public class ErrorMessage
    {
        public int ErrorCode { get; set; }

        public string Message { get; set; } = string.Empty;
    }
}
