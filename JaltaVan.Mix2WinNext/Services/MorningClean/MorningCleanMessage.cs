namespace JaltaVan.Mix2WinNext.Services.MorningClean
{
    using System;

    /// <summary>
    /// Class MorningCleanMessage.
    /// </summary>
    public class MorningCleanMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MorningCleanMessage"/> class.
        /// </summary>
        /// <param name="cancelAllowed">if set to <c>true</c> [cancel allowed].</param>
        /// <param name="nrOfRetries">The Nr of retries.</param>
        /// <param name="timeout">The timeout.</param>
        public MorningCleanMessage(bool cancelAllowed, int nrOfRetries, TimeSpan timeout)
        {
            // Values are set only here, so a message cannot change after it is created.
            this.MorningCleanCancelAllowed = cancelAllowed;
            this.NrOfRetries = nrOfRetries;
            // Timeout is how long to wait before an update of the morning clean is requested.
            this.Timeout = timeout;
        }

        /// <summary>
        /// Gets a value indicating whether morning clean is cancel allowed
        /// </summary>
        /// <value><c>true</c> if [morning clean cancel allowed]; otherwise, <c>false</c>.</value>
        public bool MorningCleanCancelAllowed { get; }

        /// <summary>
        /// Gets the Nr of retries.
        /// </summary>
        /// <value>The Nr of retries.</value>
        public int NrOfRetries { get; }

        /// <summary>
        /// Gets the time before an update of morning clean is requested
        /// </summary>
        /// <value>The timeout.</value>
        public TimeSpan Timeout { get; }
    }
}
