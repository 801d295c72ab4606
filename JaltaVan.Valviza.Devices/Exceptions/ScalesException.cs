namespace JaltaVan.Valviza.Devices.Exceptions
{
    using System;

    /// <summary>
    /// Thrown by <see cref="ScaleDevice"/> when the scale cannot be initialized, tared or read.
    /// </summary>
    [Serializable]
    public class ScalesException : Exception
    {
        public ScalesException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The underlying cause is kept as InnerException, so callers see both the scale message
        /// and the original error.
        /// </summary>
        public ScalesException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
