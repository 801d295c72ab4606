/*
 * Restores user databases from a password-protected ZIP backup into a temporary database and
 * imports their data into the Mix2WinNextUser database; ImportV18UserData runs the same import
 * directly from Mix2WinNextUser. ImportAndConvert validates the file and unzips it. For each
 * extracted backup it restores the backup under a generated name, takes a temporary backup of
 * Mix2WinNextUser, then runs the v18 import from the restored copy. A SQL failure during the
 * import issues a restore command for Mix2WinNextUser, and every exit from the try drops the
 * temporary database and calls RemoveBackupSets.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using System;
    using System.Data.SqlClient;
    using System.IO;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Common.Exceptions;
    using JaltaVan.Mix2WinNext.Commands.Contracts;
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Database;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    /// <summary>
    /// Implementation of <see cref="IConvertUserDatabaseService"/>
    /// </summary>
    public class ConvertUserDatabaseService : GeneratesTemporaryDatabaseService, IConvertUserDatabaseService
    {
        private readonly ILogger _logger;
        private readonly JaltaVan.Mix2WinNext.Common.Interfaces.IZipFileHandler _zipFileHandler;
        private readonly ICommandHandler<ImportV18UserDataCommand> _importV18UserDataCommandHandler;
        private readonly ICommandHandler<DropDatabaseCommand> _dropDatabaseCommandHandler;
        private readonly ICommandHandler<RestoreDatabaseCommand> _restoreDatabaseCommandHandler;
        private readonly ICommandHandler<TemporarilyBackupDatabaseCommand> _temporarilyBackupDatabaseCommandHandler;
        private readonly ICommandHandler<RestoreWithMoveDatabaseCommand> _restoreWithMoveCommandHandler;
        /// <summary>
        /// Reads the backup set details, including its physical file names, from a backup file; a
        /// null result is treated as a failure below.
        /// </summary>
        private readonly IQueryHandler<GetBackupSetQuery, DatabaseNames> _getBackupSetQueryHandler;
        /// <summary>
        /// Supplies the server folder where the restored data and log files are placed.
        /// </summary>
        private readonly IQueryHandler<PhysicalDatabaseLocation> _getPhysicalDatabaseLocationQueryHandler;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ConvertUserDatabaseService"/> class.
        /// </summary>
        public ConvertUserDatabaseService(
            ILogger logger,
            JaltaVan.Mix2WinNext.Common.Interfaces.IZipFileHandler zipFileHandler,
            ICommandHandler<ImportV18UserDataCommand> importV18UserDataCommandHandler,
            ICommandHandler<DropDatabaseCommand> dropDatabaseCommandHandler,
            ICommandHandler<RestoreDatabaseCommand> restoreDatabaseCommandHandler,
            ICommandHandler<TemporarilyBackupDatabaseCommand> temporarilyBackupDatabaseCommandHandler,
            ICommandHandler<RestoreWithMoveDatabaseCommand> restoreWithMoveCommandHandler,
            IQueryHandler<GetBackupSetQuery, DatabaseNames> getBackupSetQueryHandler,
            IQueryHandler<PhysicalDatabaseLocation> getPhysicalDatabaseLocationQueryHandler)
            : base(logger)
        {
            _logger = logger;
            _zipFileHandler = zipFileHandler;
            _importV18UserDataCommandHandler = importV18UserDataCommandHandler;
            _dropDatabaseCommandHandler = dropDatabaseCommandHandler;
            _restoreDatabaseCommandHandler = restoreDatabaseCommandHandler;
            _temporarilyBackupDatabaseCommandHandler = temporarilyBackupDatabaseCommandHandler;
            _restoreWithMoveCommandHandler = restoreWithMoveCommandHandler;
            _getBackupSetQueryHandler = getBackupSetQueryHandler;
            _getPhysicalDatabaseLocationQueryHandler = getPhysicalDatabaseLocationQueryHandler;
        }

        /// <summary>
        /// Imports the v18 user data.
        /// </summary>
        public void ImportV18UserData()
        {
            // Uses Mix2WinNextUser as the source over the Default connection string, while
            // ImportAndConvert passes a temporary restored database and the Application connection
            // string.
            _importV18UserDataCommandHandler.Handle(new ImportV18UserDataCommand("Mix2WinNextUser", JaltaVan.Mix2WinNext.Common.ConnectionStrings.Instance.Default));
        }

        /// <summary>
        /// Imports and converts the specified user database located in pathToBackupFile.
        /// </summary>
        /// <param name="pathToBackupFile">The path to backup file.</param>
        /// <returns>
        ///   <c>true</c> if successfully imported and converted; otherwise, <c>false</c>
        /// </returns>
        /// <exception cref="System.ArgumentNullException">thrown if pathToBackupFile is null.</exception>
        public bool ImportAndConvert(string pathToBackupFile)
        {
            // The null guard runs first, so a null path fails before any file-system or ZIP check.
            pathToBackupFile.ThrowArgumentNullIfNull("pathToBackupFile");

            if (!System.IO.File.Exists(pathToBackupFile))
            {
                // These two checks sit outside the try block, so their InvalidOperationException
                // reaches the caller instead of being logged and turned into false.
                throw new InvalidOperationException("File does not exist, confirm it does before calling this method");
            }

            if (!_zipFileHandler.IsZipFile(pathToBackupFile))
            {
                throw new InvalidOperationException(pathToBackupFile + " is not a valid .ZIP file.");
            }

            _logger.Info("Attempting importing and conversion of " + pathToBackupFile);

            // The password is read before the try, so a failure here also reaches the caller and
            // the finally cleanup does not run.
            var password = JaltaVan.Mix2WinNext.Common.SecureConfigManager.GetDecryptedValue("EncryptedProfilePassword");
            // The name is generated before the try so the finally block always has a database to
            // drop; every file in the archive is restored under this same name.
            var databaseName = GenerateTemporaryDatabaseName("Mix2WinNextUser");

            try
            {
                // A ZipFileOperationException thrown inside the try falls to the outer filtered
                // catch, which logs it and returns false.
                var unzippedFiles = _zipFileHandler.UnzipFiles(pathToBackupFile, AppSettings.TempFilesFolder, password);

                foreach (var file in unzippedFiles)
                {
                    var backupSet = _getBackupSetQueryHandler.Handle(new GetBackupSetQuery(file.FullName, false));

                    if (backupSet == null)
                    {
                        // The outer filter also catches this InvalidOperationException, logs it
                        // and returns false once the finally cleanup has run.
                        throw new InvalidOperationException("Failed getting information of backup set located in " + file.FullName + ".");
                    }

                    try
                    {
                        // Restore database
                        var physicalLocation = _getPhysicalDatabaseLocationQueryHandler.Handle();

                        // Example: for temporary name T and a backup set whose files end in .mdf
                        // and .ldf, the restore targets folder\T.mdf and folder\T_log.ldf with
                        // logical names T and T_log, separate from the user database's own file
                        // names.
                        var databaseNames = new DatabaseNames
                        {
                            DataPhysicalName = Path.Combine(physicalLocation.Folder, databaseName + Path.GetExtension(backupSet.DataPhysicalName)),
                            LogPhysicalName = Path.Combine(physicalLocation.Folder, databaseName + "_log" + Path.GetExtension(backupSet.LogPhysicalName)),
                            DataLogicalName = databaseName,
                            LogLogicalName = databaseName + "_log"
                        };

                        _restoreWithMoveCommandHandler.Handle(new RestoreWithMoveDatabaseCommand(databaseName, file.FullName, backupSet, databaseNames, false));

                        // Back up the current user database as a safety net
                        RemoveBackupSets("Mix2WinNextUser");

                        // The temporary backup is taken only after the restore of the archive's
                        // backup has succeeded and before the import writes to the user database.
                        _temporarilyBackupDatabaseCommandHandler.Handle(new TemporarilyBackupDatabaseCommand("Mix2WinNextUser"));
                    }
                    catch (SqlException)
                    {
                        // A SqlException from the restore, RemoveBackupSets or the backup returns
                        // false without logging; the finally block still drops the temporary
                        // database.
                        return false;
                    }

                    try
                    {
                        // Import data from restored database
                        _importV18UserDataCommandHandler.Handle(new ImportV18UserDataCommand(databaseName, JaltaVan.Mix2WinNext.Common.ConnectionStrings.Instance.Application));
                    }
                    catch (SqlException)
                    {
                        // Restore original database as a safety net
                        _restoreDatabaseCommandHandler.Handle(new RestoreDatabaseCommand("Mix2WinNextUser", null));
                        // Returning here stops processing of any remaining extracted files.
                        return false;
                    }
                }

                // Returns true only when every extracted file was restored and imported; if the
                // archive yields no files, the loop never runs and this still returns true.
                return true;
            }
            catch (Exception ex) when (ex is ZipFileOperationException || ex is InvalidOperationException)
            {
                // Only ZIP and InvalidOperationException failures are logged here; other exception
                // types propagate after the finally block runs.
                _logger.LogError(ex, "An exception occured when importing the user database located in " + pathToBackupFile);

                return false;
            }
            finally
            {
                // Runs on every exit from the try, including the returns inside the loop, so the
                // temporary database is dropped whether or not the import succeeded.
                _dropDatabaseCommandHandler.Handle(new DropDatabaseCommand(databaseName));

                // This repeats the call made before the temporary backup, now after the temporary
                // database is dropped.
                RemoveBackupSets("Mix2WinNextUser");
            }
        }
    }
}
