/*
 * Finds the .bak files in the configured backup folder whose names contain a database type's name,
 * then either trims them to a maximum count or returns the newest one. Both public methods share
 * GetBackUpFiles and rank files by name alone. That ranking is oldest-to-newest only when names
 * sort by date, for example with a trailing yyyyMMdd stamp.
 */
using System;
using System.IO;
using System.Linq;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands.Enums;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Common;

namespace JaltaVan.Mix2WinNext.Services.Common
{
    public class BackupFilesHelper : IBackupFilesHelper
    {
        private readonly ILogger _logger;

        public BackupFilesHelper(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Deletes the files that sort first by name, beyond the limit. For example, 7 matches with
        /// a maximum of 5 deletes the two lowest names. A failed delete is logged and the loop goes
        /// on to the next file.
        /// </summary>
        public void DeleteUnnecessaryBackupFiles(DatabaseType databaseType, int maximumNumberOfBackups)
        {
            var allBackUpFiles = GetBackUpFiles(databaseType);

            int numberOfBackupFiles = allBackUpFiles.Length;
            if (numberOfBackupFiles <= maximumNumberOfBackups)
            {
                return;
            }

            var filesToDelete = allBackUpFiles.
                OrderBy(fi => fi.Name).
                Take(numberOfBackupFiles - maximumNumberOfBackups);

            foreach (var file in filesToDelete)
            {
                try
                {
                    file.Delete();
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Unable to delete backupfile \"" + file.FullName + "\".");
                }
            }

            return;
        }

        public FileInfo GetLatestBackupFile(DatabaseType databaseType)
        {
            var allBackUpFiles = GetBackUpFiles(databaseType);

            // Returns null when no file matches.
            return allBackUpFiles.OrderByDescending(fi => fi.Name).FirstOrDefault();
        }

        private FileInfo[] GetBackUpFiles(DatabaseType databaseType)
        {
            var directoryInfo = new DirectoryInfo(AppSettings.DbBackupFolder);
            // The enum value renders as its member name, so the pattern matches any .bak file that
            // contains that name anywhere.
            var allBackUpFiles = directoryInfo.GetFiles($"*{databaseType}*.bak");
            return allBackUpFiles;
        }
    }
}
