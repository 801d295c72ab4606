/*
 * Wraps DotNetZip to create archives from one file or a directory's matching files, and to extract
 * archives to disk or to named in-memory streams. Extraction to disk first checks that each
 * entry's resolved path stays inside the target directory. A private ZipOperation object tracks
 * bytes written per entry during extraction and sends percentage ProgressMessages through the
 * messenger service. The two methods that return sequences are iterators, so nothing runs, not
 * even argument checks, until the caller enumerates them.
 */
namespace JaltaVan.Mix2WinNext.MixManExportProcessor
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Common;
    using Common.Diagnostics;
    using Common.Exceptions;
    using Common.Interfaces;
    using Common.Messages;
    using Ionic.Zip;

    public class ZipFileHandler : IZipFileHandler
    {
        private readonly IMessengerService _messengerService;
        private readonly ILogger _logger;

        public ZipFileHandler(IMessengerService messengerService, ILogger logger)
        {
            _messengerService = messengerService;
            _logger = logger;
        }

        public FileInfo Zip(FileInfo fileToZip, string zipFileNameWithoutExtension = null, string password = null)
        {
            fileToZip.ThrowArgumentNullIfNull(nameof(fileToZip));

            // The archive is written beside the source file; "data.csv" becomes "data.zip" unless
            // a different name without extension is given.
            var zipFilePath = Path.Combine(
                fileToZip.DirectoryName ?? string.Empty,
                string.IsNullOrEmpty(zipFileNameWithoutExtension)
                    ? $"{Path.GetFileNameWithoutExtension(fileToZip.Name)}.zip"
                    : $"{zipFileNameWithoutExtension}.zip");

            using (var zip = new ZipFile())
            {
                zip.AddFile(fileToZip.FullName);
                zip.Password = password;
                zip.Save(zipFilePath);
            }

            return new FileInfo(zipFilePath);
        }

        public void Unzip(string zipFilePath, string targetDirectory, string password = "")
        {
            zipFilePath.ThrowArgumentNullIfNullOrArgumentIfEmpty(nameof(zipFilePath));
            targetDirectory.ThrowArgumentNullIfNullOrArgumentIfEmpty(nameof(targetDirectory));

            var operation = new ZipOperation(_messengerService, zipFilePath);

            using (var zip = ZipFile.Read(zipFilePath))
            {
                foreach (var entry in zip)
                {
                    // All entries are checked before anything is extracted, so one entry resolving
                    // outside the target stops the whole archive from being written.
                    EnsureEntryInsideDirectory(targetDirectory, entry.FileName, zipFilePath);
                }

                zip.Password = password;
                zip.ExtractProgress += operation.ExtractProgress;
                operation.SetTotalSize(zip);
                // Existing files with the same names in the target are replaced without prompting.
                zip.ExtractAll(targetDirectory, ExtractExistingFileAction.OverwriteSilently);
            }

            // A final 100 percent message is sent because the progress events may stop short of
            // 100 after rounding.
            _messengerService.Send(new ProgressMessage(zipFilePath, 100));
        }

        public IEnumerable<FileInfo> UnzipFiles(string zipFilePath, string targetDirectory, string password = "")
        {
            zipFilePath.ThrowArgumentNullIfNullOrArgumentIfEmpty(nameof(zipFilePath));
            targetDirectory.ThrowArgumentNullIfNullOrArgumentIfEmpty(nameof(targetDirectory));

            var operation = new ZipOperation(_messengerService, zipFilePath);

            ZipFile zip;

            try
            {
                zip = ZipFile.Read(zipFilePath);
            }
            catch (Exception e)
            {
                // Any failure opening the archive is wrapped so callers only need to handle
                // ZipFileOperationException.
                throw new ZipFileOperationException($"An error occured while unzipping {zipFilePath}.", e);
            }

            using (zip)
            {
                foreach (var entry in zip)
                {
                    zip.ExtractProgress += operation.ExtractProgress;
                    operation.SetTotalSize(zip);

                    // Entries are checked one at a time here, so entries before one that resolves
                    // outside the target have already been extracted when the exception is thrown.
                    EnsureEntryInsideDirectory(targetDirectory, entry.FileName, zipFilePath);

                    try
                    {
                        entry.ExtractWithPassword(targetDirectory, password);
                    }
                    catch (Exception e) when (e is ZipException || e is UnauthorizedAccessException)
                    {
                        throw new ZipFileOperationException($"An error occured while unzipping {zipFilePath}", e);
                    }

                    // The returned path joins the target directory with the entry's stored name,
                    // which may include subfolders from inside the archive.
                    yield return new FileInfo(Path.Combine(targetDirectory, entry.FileName));
                }
            }
        }

        public FileInfo ZipDirectory(string sourceFolder, string pattern, string zipFilePath, string password = "")
        {
            zipFilePath.ThrowArgumentNullIfNullOrArgumentIfEmpty(nameof(sourceFolder));
            zipFilePath.ThrowArgumentNullIfNullOrArgumentIfEmpty(nameof(pattern));
            zipFilePath.ThrowArgumentNullIfNullOrArgumentIfEmpty(nameof(zipFilePath));

            // Only the top level of sourceFolder is searched, and when nothing matches no archive
            // is created and null is returned.
            var files = Directory.GetFiles(sourceFolder, pattern);

            if (files.Length == 0)
            {
                return null;
            }

            using (var zip = new ZipFile())
            {
                foreach (var file in files)
                {
                    zip.AddFile(file);
                }

                zip.Password = password;
                zip.Save(zipFilePath);
            }

            return new FileInfo(zipFilePath);
        }

        public bool IsZipFile(string fileName)
        {
            return ZipFile.IsZipFile(fileName);
        }

        public IEnumerable<MemoryTributary> UnzipFilesToNamedMemoryStreams(string zipFilePath, string password = "")
        {
            zipFilePath.ThrowArgumentNullIfNullOrArgumentIfEmpty(nameof(zipFilePath));

            var operation = new ZipOperation(_messengerService, zipFilePath);

            // The archive stays open until enumeration finishes or the enumerator is disposed,
            // because the using block is inside the iterator.
            using (var zip = ZipFile.Read(zipFilePath))
            {
                zip.ExtractProgress += operation.ExtractProgress;
                operation.SetTotalSize(zip);

                foreach (var entry in zip)
                {
                    // Each stream is named after its entry without folder or extension, so
                    // "tables/Colors.csv" yields a stream named "Colors".
                    var filename = Path.GetFileNameWithoutExtension(entry.FileName);
                    
                    var mem = new MemoryTributary(filename);

                    entry.ExtractWithPassword(mem, password);

                    yield return mem;
                }
            }
        }

        private static void EnsureEntryInsideDirectory(string targetDirectory, string entryName, string zipFilePath)
        {
            // A trailing separator is added so that a target "C:\out" does not accept a sibling
            // such as "C:\outside\x". Without it, "C:\outside" would still start with "C:\out".
            var basePath = Path.GetFullPath(targetDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            // An entry such as "../evil.txt" resolves to the target's parent and fails the check
            // below; a null name resolves to the base itself and passes.
            var entryPath = Path.GetFullPath(Path.Combine(basePath, entryName ?? string.Empty));
            if (!entryPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new ZipFileOperationException(
                    $"An error occured while unzipping {zipFilePath}: entry {entryName} lies outside {targetDirectory}.",
                    null);
            }
        }

        private class ZipOperation
        {
            private readonly IMessengerService _messengerService;
            private readonly IDictionary<string, long> _tracker;
            private long _totalFileSize;
            private long _totalBytesTransferred;

            public ZipOperation(IMessengerService messengerService, string zipFilePath)
            {
                _messengerService = messengerService;
                // The archive's file length is a starting total only; SetTotalSize replaces it
                // with the sum of uncompressed entry sizes.
                _totalFileSize = new FileInfo(zipFilePath).Length;
                _totalBytesTransferred = 0;
                _tracker = new Dictionary<string, long>();
            }

            public void SetTotalSize(ZipFile zip)
            {
                zip.ThrowArgumentNullIfNull(nameof(zip));
                _totalFileSize = zip.Sum(a => a.UncompressedSize);
            }

            public void ExtractProgress(object sender, ZipProgressEventArgs e)
            {
                if (e.EventType == ZipProgressEventType.Extracting_EntryBytesWritten)
                {
                    // BytesTransferred is cumulative for the current entry, so the entry's
                    // previous figure is subtracted before the new one is added. For example, with
                    // a 2000-byte total, an entry reporting 400 and then 1000 gives totals of 400
                    // and 1000, and messages of 20 and 50 percent.
                    if (_tracker.ContainsKey(e.CurrentEntry.FileName))
                    {
                        _totalBytesTransferred -= _tracker[e.CurrentEntry.FileName];
                    }

                    _tracker[e.CurrentEntry.FileName] = e.BytesTransferred;
                    _totalBytesTransferred += _tracker[e.CurrentEntry.FileName];
                    var percent = Math.Round(100d * _totalBytesTransferred / _totalFileSize);
                    _messengerService.Send(new ProgressMessage(e.ArchiveName, (int)percent));
                }
            }
        }
    }
}
