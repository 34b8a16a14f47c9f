using System;

namespace Selbera.Exceptions.Domain
{
    [Serializable]
    public class CalculateException : Exception
    {
        public CalculateException() { }
        public CalculateException(string message) : base(message) { }
        public CalculateException(string message, Exception inner) : base(message, inner) { }
    }
}
