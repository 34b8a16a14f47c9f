/*
 * Signals that two units cannot be converted into one another.
 */
using System;

namespace Selbera.Exceptions.Domain
{
    [Serializable]
    public class CalculateException : Exception
    {
        public CalculateException(string message) : base(message) { }
    }
}
