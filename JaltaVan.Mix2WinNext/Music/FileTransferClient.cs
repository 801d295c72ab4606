/*
 * Uploads local files to, and downloads server files from, the online file-transfer service for
 * one installation. Both operations run through Transfer. Transfer turns web, I/O and access
 * failures into a FileTransferResultDto with IsDone false and the exception message, while other
 * exceptions propagate.
 */
namespace JaltaVan.Mix2WinNext.Music
{
    using System;
    using System.IO;
    using System.Net;
    using JaltaVan.Mix2WinNext.Music.DTO;
    using JaltaVan.Mix2WinNext.Music.Interfaces;

    /// <summary>
    /// Client of the online file-transfer web service at the address of the Music settings.
    /// </summary>
    public class FileTransferClient : WebServiceClient, IFileTransferClient
    {
        /// <summary>
        /// Set once at construction and sent with every upload and download.
        /// </summary>
        private readonly long _installId;

        public FileTransferClient(string url, string email, string encryptedPassword, string mix2WinNextId, long installId, WebProxy proxy)
            : base(url, email, encryptedPassword, mix2WinNextId, proxy)
        {
            this._installId = installId;
        }

        public delegate IFileTransferClient Factory(string url, string email, string encryptedPassword, string mix2WinNextId, long installId, WebProxy proxy);

        public FileTransferResultDto UploadFile(FileInfo file, string destination)
        {
            // The whole file is read into memory inside the lambda, so a missing file becomes an
            // IsDone false result.
            return this.Transfer(() => this.Post("Upload", File.ReadAllBytes(file.FullName), "installId", this._installId, "destination", destination, "fileName", file.Name), $"{file.Name} uploaded");
        }

        public FileTransferResultDto DownloadFile(TransactionDto transaction)
        {
            // FileDestination must be set: its Name is read for the success message before
            // Transfer runs, outside the catch.
            return this.Transfer(
                () =>
                {
                    var content = this.Post("Download", null, "installId", this._installId, "path", transaction.SourcePath);
                    // Missing folders are created first, and the write replaces any existing file
                    // at that path.
                    Directory.CreateDirectory(transaction.FileDestination.DirectoryName);
                    File.WriteAllBytes(transaction.FileDestination.FullName, content);
                },
                $"{transaction.FileDestination.Name} downloaded");
        }

        private FileTransferResultDto Transfer(Action transfer, string message)
        {
            try
            {
                transfer();
                return new FileTransferResultDto { IsDone = true, Message = message };
            }
            catch (Exception e) when (e is WebException || e is IOException || e is UnauthorizedAccessException)
            {
                return new FileTransferResultDto { IsDone = false, Message = e.Message };
            }
        }
    }
}
