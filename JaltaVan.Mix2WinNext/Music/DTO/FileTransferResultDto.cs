namespace JaltaVan.Mix2WinNext.Music.DTO
{
    /// <summary>
    /// The outcome of a file upload or download.
    /// </summary>
    public class FileTransferResultDto
    {
        public bool IsDone { get; set; }

        /// <summary>
        /// Holds the success text or the message of the caught exception.
        /// </summary>
        public string Message { get; set; }
    }
}
