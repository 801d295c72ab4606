/*
 * For each database type, prunes backup files against a maximum count and returns the newest one
 * as a FileInfo.
 */
using System.IO;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands.Enums;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Common
{
    public interface IBackupFilesHelper
    {
        void DeleteUnnecessaryBackupFiles(DatabaseType databaseType, int maximumNumberOfBackups);

        FileInfo GetLatestBackupFile(DatabaseType databaseType);
    }
}
