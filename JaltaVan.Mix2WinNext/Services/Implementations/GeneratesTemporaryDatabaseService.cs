/*
 * Base for services that work with temporary database copies. It supplies the temporary name rule
 * and removes backup files from the application's temp folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public abstract class GeneratesTemporaryDatabaseService
    {
        private readonly ILogger _logger;

        protected GeneratesTemporaryDatabaseService(ILogger logger)
        {
            _logger = logger;
        }

        protected static string GenerateTemporaryDatabaseName(string databaseName)
        {
            // Appends "_temp", so "Shop" gives "Shop_temp".
            return databaseName + "_temp";
        }

        protected void RemoveBackupSets(string databaseName = null)
        {
            var tempDirectory = new DirectoryInfo(AppSettings.TempFilesFolder);
            var fileInfos = tempDirectory.GetFiles();

            // Without a name, every file directly in the temp folder is deleted; with a name, only
            // that database's backup and temporary backup files are deleted, matched
            // case-insensitively.
            if (!string.IsNullOrWhiteSpace(databaseName))
            {
                var backupName = databaseName + AppSettings.BackupFileExtension;
                var tempBackupName = GenerateTemporaryDatabaseName(databaseName) + AppSettings.BackupFileExtension;

                fileInfos = fileInfos
                    .Where(f => f.Name.Equals(backupName, StringComparison.OrdinalIgnoreCase) ||
                                f.Name.Equals(tempBackupName, StringComparison.OrdinalIgnoreCase)).ToArray();
            }

            foreach (var fileInfo in fileInfos)
            {
                try
                {
                    // Deletions are logged only when a database name was given.
                    if (!string.IsNullOrWhiteSpace(databaseName))
                    {
                        _logger.Info($"Removing backupset {fileInfo.Name} for database {databaseName}");
                    }

                    fileInfo.Delete();
                }
                catch (Exception exception) when
                    (exception is IOException ||
                     exception is SecurityException ||
                     exception is UnauthorizedAccessException)
                {
                    _logger.LogError(exception, $"Unable to remove back-up located in {fileInfo}, no further action is taken.");
                }
            }
        }
    }
}
