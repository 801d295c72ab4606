using System;

namespace JaltaVan.VALTETIA.Acropolis.Exceptions
{
    /// <summary>
    /// Exception thrown by the Acropolis library when a request cannot be processed.
    /// </summary>
    public class AcropolisException : Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Description of the error</param>
        /// <param name="innerException">The exception that caused the error</param>
        public AcropolisException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
