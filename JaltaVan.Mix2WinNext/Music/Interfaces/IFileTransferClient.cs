namespace JaltaVan.Mix2WinNext.Music.Interfaces
{
    using System;
    using System.IO;
    using JaltaVan.Mix2WinNext.Music.DTO;

    /// <summary>
    /// Client of the online file-transfer web service.
    /// </summary>
    public interface IFileTransferClient : IDisposable
    {
        /// <summary>
        /// Web, I/O and access failures come back as IsDone = false, not as exceptions.
        /// </summary>
        FileTransferResultDto UploadFile(FileInfo file, string destination);

        FileTransferResultDto DownloadFile(TransactionDto transaction);
    }
}
