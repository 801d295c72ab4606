/*
 * Imports brand output packages into temporary databases and later swaps those temporary databases
 * in for the live brand databases. ProcessExport and ProcessPartialUpdate each build a temporary
 * copy named by GenerateTemporaryDatabaseName, back it up, and persist a
 * RunningBrandOutputOperation record that is flagged ReadyToBeApplied only when preparation
 * succeeds. ReplaceUpdatedDatabases then drops each ready live database, restores it from the
 * temporary backup, re-registers the brand and runs the brand upgrade scripts. Cleanup reads the
 * same records at start-up to discard unfinished work. The records and the "<name>.bak" files in
 * AppSettings.TempFilesFolder are the shared state, so preparation must finish before replacement,
 * and Cleanup must run before either.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity.Validation;
    using System.Data.SqlClient;
    using System.IO;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Commands.Contracts;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Data;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.Common.Messages;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Models.Shared.Database;
    using JaltaVan.Mix2WinNext.MixManExportProcessor;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Messages;
    using JaltaVan.Mix2WinNext.Services.Models;
    using Commands = JaltaVan.Mix2WinNext.Commands.Contracts.Commands;

    /// <summary>
    /// Inherits GenerateTemporaryDatabaseName and RemoveBackupSets from its base class, which also
    /// receives the logger; every step derives the temporary database name from the brand name
    /// through that one method, so all steps agree on it.
    /// </summary>
    public class BrandOutputService : GeneratesTemporaryDatabaseService, IBrandOutputService
    {
        private readonly IExportProcessor _exportProcessor;

        private readonly IZipFileHandler _zipFileHandler;

        private readonly IMessengerService _messengerService;

        private readonly ILogger _logger;

        private readonly IDatabaseUpgradeService _databaseUpgradeService;

        private readonly ILicenseService _licenseService;

        private readonly ISettingsService _settingsService;

        private readonly IDatabaseHelper _databaseHelper;

        private readonly IQueryHandler<FindMix2WinBrandsQuery, IList<Mix2WinBrand>> _findMix2WinBrandsHandler;

        private readonly IQueryHandler<GetMix2WinBrandsQuery, IList<Mix2WinBrand>> _getMix2WinBrandsQueryHandler;

        private readonly IQueryHandler<FindValidBrandsQuery, IList<CfgBrand>> _findValidBrandsQueryHandler;

        private readonly IQueryHandler<IList<CfgBrand>> _getAllowedBrandsQueryHandler;

        private readonly IQueryHandler<GetBackupSetQuery, DatabaseNames> _getBackupSetQueryHandler;

        /// <summary>
        /// Persisted running-operation records act as a per-brand lock, since a second update for a
        /// brand with a record is cancelled. They also act as a recovery journal read by Cleanup
        /// after a crash.
        /// </summary>
        private readonly IQueryHandler<FindRunningBrandOutputOperationsQuery, IList<RunningBrandOutputOperation>> _findRunningBrandOutputOperations;

        /// <summary>
        /// Supplies the server folder where restored data and log files are placed by RestoreTo.
        /// </summary>
        private readonly IQueryHandler<PhysicalDatabaseLocation> _getPhysicalDatabaseLocationQueryHandler;

        private readonly ICommandHandler<Commands.SaveRunningBrandOutputOperationCommand> _saveRunningBrandOutputOperationCommandHandler;

        private readonly ICommandHandler<Commands.DeleteRunningBrandOutputOperationCommand> _deleteRunningBrandOutputOperationCommandHandler;

        private readonly ICommandHandler<Commands.DeleteBrandDatabaseCommand> _deleteBrandCommandHandler;

        private readonly ICommandHandler<Commands.AddBrandsCommand> _addBrandsCommandHandler;

        /// <summary>
        /// Used both to back up the live brand before it is replaced and to back up temporary
        /// databases so RestoreTo can later read them.
        /// </summary>
        private readonly ICommandHandler<Commands.TemporarilyBackupDatabaseCommand> _backupDatabaseCommandHandler;

        private readonly ICommandHandler<Commands.RestoreDatabaseCommand> _restoreDatabaseCommandHandler;

        /// <summary>
        /// Restores a backup under a new database name with relocated files, which RestoreTo relies
        /// on so a copy can sit beside its source database.
        /// </summary>
        private readonly ICommandHandler<Commands.RestoreWithMoveDatabaseCommand> _restoreWithMovecommandHandler;

        /// <summary>
        /// Only stores the injected collaborators; it does no validation and no work, so nothing
        /// touches a database until a public method is called.
        /// </summary>
        public BrandOutputService(
            IExportProcessor exportProcessor,
            IZipFileHandler zipFileHandler,
            IMessengerService messengerService,
            ILicenseService licenseService,
            ISettingsService settingsService,
            ILogger logger,
            IDatabaseUpgradeService databaseUpgradeService,
            IQueryHandler<FindValidBrandsQuery, IList<CfgBrand>> findValidBrandsQueryHandler,
            IQueryHandler<FindMix2WinBrandsQuery, IList<Mix2WinBrand>> findMix2WinBrandsHandler,
            IQueryHandler<IList<CfgBrand>> getAllowedBrandsQueryHandler,
            IQueryHandler<GetBackupSetQuery, DatabaseNames> getBackupSetQueryHandler,
            IQueryHandler<GetMix2WinBrandsQuery, IList<Mix2WinBrand>> getMix2WinBrandsQueryHandler,
            IQueryHandler<FindRunningBrandOutputOperationsQuery, IList<RunningBrandOutputOperation>> findRunningBrandOutputOperations,
            IQueryHandler<PhysicalDatabaseLocation> getPhysicalDatabaseLocationQueryHandler,
            ICommandHandler<Commands.DeleteBrandDatabaseCommand> deleteBrandCommandHandler,
            ICommandHandler<Commands.AddBrandsCommand> addBrandsCommandHandler,
            ICommandHandler<Commands.TemporarilyBackupDatabaseCommand> backupDatabaseCommandHandler,
            ICommandHandler<Commands.RestoreDatabaseCommand> restoreDatabaseCommandHandler,
            ICommandHandler<Commands.RestoreWithMoveDatabaseCommand> restoreWithMovecommandHandler,
            ICommandHandler<Commands.SaveRunningBrandOutputOperationCommand> saveRunningBrandOutputOperationCommandHandler,
            ICommandHandler<Commands.DeleteRunningBrandOutputOperationCommand> deleteRunningBrandOutputOperationCommandHandler,
            IDatabaseHelper databaseHelper)
            : base(logger)
        {
            this._findValidBrandsQueryHandler = findValidBrandsQueryHandler;
            this._exportProcessor = exportProcessor;
            this._zipFileHandler = zipFileHandler;
            this._findMix2WinBrandsHandler = findMix2WinBrandsHandler;
            this._deleteBrandCommandHandler = deleteBrandCommandHandler;
            this._addBrandsCommandHandler = addBrandsCommandHandler;
            this._logger = logger;
            this._databaseUpgradeService = databaseUpgradeService;
            this._findRunningBrandOutputOperations = findRunningBrandOutputOperations;
            this._saveRunningBrandOutputOperationCommandHandler = saveRunningBrandOutputOperationCommandHandler;
            this._deleteRunningBrandOutputOperationCommandHandler = deleteRunningBrandOutputOperationCommandHandler;
            this._getPhysicalDatabaseLocationQueryHandler = getPhysicalDatabaseLocationQueryHandler;
            this._getAllowedBrandsQueryHandler = getAllowedBrandsQueryHandler;
            this._getBackupSetQueryHandler = getBackupSetQueryHandler;
            this._backupDatabaseCommandHandler = backupDatabaseCommandHandler;
            this._restoreDatabaseCommandHandler = restoreDatabaseCommandHandler;
            this._restoreWithMovecommandHandler = restoreWithMovecommandHandler;
            this._messengerService = messengerService;
            this._getMix2WinBrandsQueryHandler = getMix2WinBrandsQueryHandler;
            this._licenseService = licenseService;
            this._settingsService = settingsService;
            this._databaseHelper = databaseHelper;
        }

        public IEnumerable<string> GetAllowedBrands()
        {
            // The handler runs immediately, but the projection to DatabaseName is deferred until
            // the caller enumerates the result.
            return this._getAllowedBrandsQueryHandler.Handle().Select(eb => eb.DatabaseName);
        }

        /// <summary>
        /// The process export.
        /// </summary>
        /// <param name="brandOutputPath">
        /// The brand output files path.
        /// </param>
        /// <param name="force">
        /// Process the export regardless of settings
        /// </param>
        public BrandUpdateResults ProcessExport(string brandOutputPath, bool force)
        {
            var path = brandOutputPath;
            // The database name comes from the package path, so the package file name decides
            // which brand is updated.
            var databaseName = path.SanitizeBrandDatabaseName();
            // Passes false as the fallback argument when reading the setting that permits
            // databases not already listed as valid brands.
            var allowNewDatabases = this._settingsService.GetGeneralSettingBool(Settings.GENERALALLOWNEWDATABASES, false);

            // The import is refused only when force is false, new databases are not allowed, and
            // no valid brand has exactly this DatabaseName, compared with == and therefore
            // case-sensitively. For example, with force false and the setting off, a package whose
            // name sanitizes to "BrandA" is rejected if the valid brands contain only "branda".
            if (!force && !allowNewDatabases && this._findValidBrandsQueryHandler.Handle(new FindValidBrandsQuery(allowNewDatabases: false))
                    .FirstOrDefault(e => e.DatabaseName == databaseName) == null)
            {
                this._logger.LogError(
                    "Database " + databaseName + " not imported since its not a valid brand and allow new databases is turned off");
                // This early exit sends no progress messages, so listeners see neither 0 nor 100
                // for a rejected package.
                return BrandUpdateResults.UpdateError;
            }

            this._messengerService.BeginSend(new ProgressMessage(databaseName, 0));

            BrandUpdateResults result = BrandUpdateResults.UpdateError;

            // Only ArgumentException is caught here, which the null or empty checks in
            // ProcessExportInternal raise, for example when sanitizing yields an empty name. That
            // method catches its other exceptions itself.
            try
            {
                result = this.ProcessExportInternal(path, databaseName);
            }
            catch (ArgumentException exception)
            {
                this._logger.Log(LogLevel.Error, exception.Message);
            }

            // The 100 progress message is sent whether the import succeeded, was cancelled or
            // failed, so listeners can close their progress display in every case.
            this._messengerService.BeginSend(new ProgressMessage(databaseName, 100));

            return result;
        }

        /// <summary>
        /// Updates the specified brand from the specified folder given.
        /// The upgraded brand will be saved to a temporary location which needs to be cleaned up by calling Cleanup()
        /// </summary>
        /// <param name="brandOutputPath">
        /// The brand output files path.
        /// </param>
        /// <param name="databaseName">
        /// The database name.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Argument Null Exception.
        /// </exception>
        private BrandUpdateResults ProcessExportInternal(string brandOutputPath, string databaseName)
        {
            brandOutputPath.ThrowArgumentNullIfNullOrArgumentIfEmpty(nameof(brandOutputPath));
            databaseName.ThrowArgumentNullIfNullOrArgumentIfEmpty(nameof(databaseName));

            // A path ending in "bo2" is read as in-memory streams and converted table by table;
            // any other path is unpacked to disk and expected to contain a ready-made backup file.
            // EndsWith here is case-sensitive, so "X.BO2" takes the file branch.
            bool wasGzipped = brandOutputPath.EndsWith("bo2");
            var tempDatabaseName = GenerateTemporaryDatabaseName(databaseName);

            try
            {
                // An existing record for this brand means another update is pending or running;
                // returning here leaves both its temporary database and its record untouched.
                if (this._findRunningBrandOutputOperations.Handle(new FindRunningBrandOutputOperationsQuery(mix2WinBrandName: databaseName)).Any())
                {
                    this._logger.Warn("Update for " + databaseName + " already in progress, cancelling");
                    return BrandUpdateResults.UpdateCancelled;
                }

                // Immediately start file upload operation so:
                // 1. File cleanup will work
                // 2. In case Mix2Win is killed (or crashes), M2W still knows what the current state is (i.e. repairs database)
                var runningOperation = new RunningBrandOutputOperation(databaseName, false, BrandOutputOperationType.FullUpdate);
                this._saveRunningBrandOutputOperationCommandHandler.Handle(new Commands.SaveRunningBrandOutputOperationCommand(runningOperation));

                // Drops any leftover temporary database from an earlier attempt so the conversion
                // below starts from an empty target.
                this._deleteBrandCommandHandler.Handle(new Commands.DeleteBrandDatabaseCommand(tempDatabaseName));

                if (wasGzipped)
                {
                    var namedMemoryStreams = this._zipFileHandler.UnzipFilesToNamedMemoryStreams(brandOutputPath, AppSettings.ZipFilePassword);

                    foreach (MemoryTributary namedMemoryStream in namedMemoryStreams)
                    {
                        // Each unpacked stream becomes a table in the temporary database, never in
                        // the live one.
                        this._exportProcessor.ConvertNamedMemoryStreamToTable(namedMemoryStream, tempDatabaseName);
                    }

                    // The temporary database is backed up so ReplaceUpdatedDatabases can later
                    // restore it over the live brand through RestoreTo.
                    this._backupDatabaseCommandHandler.Handle(new Commands.TemporarilyBackupDatabaseCommand(tempDatabaseName));
                }
                else
                {
                    // This inner handler removes only the running-operation record and returns
                    // UpdateError; it does not reach the outer handler, so it does not drop the
                    // temporary database.
                    try
                    {
                        var files = this._zipFileHandler.UnzipFiles(brandOutputPath, AppSettings.TempFilesFolder, AppSettings.ZipFilePassword);
                        foreach (FileInfo file in files)
                        {
                            if (file.Exists)
                            {
                                // Only the file named "<databaseName>.bak" (case-insensitive) is
                                // kept and every other unpacked file is deleted. For brand
                                // "BrandA", "branda.bak" is renamed to the temporary name plus
                                // ".bak", which is the path RestoreTo later builds from the
                                // temporary name.
                                if (file.Name.Equals(databaseName + ".bak", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    var newFileLocation = Path.Combine(AppSettings.TempFilesFolder, tempDatabaseName + ".bak");
                                    // FileInfo.MoveTo throws when the destination already exists,
                                    // so a stale file from an earlier run is deleted first.
                                    if (File.Exists(newFileLocation))
                                    {
                                        File.Delete(newFileLocation);
                                    }

                                    file.MoveTo(newFileLocation);
                                    this._logger.Info(
                                        "Moved " + file.Name + " to " + Path.Combine(AppSettings.TempFilesFolder, tempDatabaseName + ".bak"));
                                }
                                else
                                {
                                    file.Delete();
                                }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        this._logger.LogError(exception, "An error occured during the import of " + databaseName);
                        this._deleteRunningBrandOutputOperationCommandHandler.Handle(new Commands.DeleteRunningBrandOutputOperationCommand(databaseName));
                        return BrandUpdateResults.UpdateError;
                    }
                }

                // Backs up the current live brand on both branches before the record is marked
                // ready, so a copy of the brand as it was exists before replacement drops it.
                this._backupDatabaseCommandHandler.Handle(new Commands.TemporarilyBackupDatabaseCommand(databaseName));

                // The flag is persisted only after all preparation succeeded;
                // ReplaceUpdatedDatabases selects only records that are ready and not yet
                // replacing, so an unfinished import is never applied.
                runningOperation.ReadyToBeApplied = true;
                this._saveRunningBrandOutputOperationCommandHandler.Handle(new Commands.SaveRunningBrandOutputOperationCommand(runningOperation));

                // Tells listeners that at least one prepared update is waiting to be applied.
                this._messengerService.Send(new BrandOperationReadyToBeAppliedMessage());
                return BrandUpdateResults.UpdatedSuccuss;
            }
            catch (Exception exception)
            {
                // Any failure after the lock check drops the temporary database and removes the
                // record, so Cleanup has nothing left to undo for this attempt.
                this._logger.LogError(exception, "An error occured during the import of " + databaseName);
                this._deleteBrandCommandHandler.Handle(new Commands.DeleteBrandDatabaseCommand(tempDatabaseName));
                this._deleteRunningBrandOutputOperationCommandHandler.Handle(new Commands.DeleteRunningBrandOutputOperationCommand(databaseName));

                return BrandUpdateResults.UpdateError;
            }
        }

        /// <summary>
        /// The process partial update.
        /// </summary>
        /// <param name="partialUpdatePath">
        /// The update file path.
        /// </param>
        /// <returns>
        /// The <see cref="BrandUpdateResults" />.
        /// </returns>
        public BrandUpdateResults ProcessPartialUpdate(string partialUpdatePath)
        {
            // Unlike ProcessExport, progress here is keyed by the package path rather than the
            // sanitized database name, and there is no valid-brand check.
            this._messengerService.BeginSend(new ProgressMessage(partialUpdatePath, 0));
            var databaseName = partialUpdatePath.SanitizeBrandDatabaseName();
            var newDatabaseName = GenerateTemporaryDatabaseName(databaseName);

            if (this._findRunningBrandOutputOperations.Handle(new FindRunningBrandOutputOperationsQuery(mix2WinBrandName: databaseName)).Any())
            {
                this._logger.Warn("Update for " + databaseName + " already in progress, cancelling");
                return BrandUpdateResults.UpdateCancelled;
            }

            // The record is saved before any database work so Cleanup can find and discard the
            // work if the process stops midway.
            var runningOperation = new RunningBrandOutputOperation(databaseName, false, BrandOutputOperationType.PartialUpdate);
            this._saveRunningBrandOutputOperationCommandHandler.Handle(new Commands.SaveRunningBrandOutputOperationCommand(runningOperation));

            BrandUpdateResults processResult;
            try
            {
                // backup the original database (it will be needed later)
                this._backupDatabaseCommandHandler.Handle(new Commands.TemporarilyBackupDatabaseCommand(databaseName));

                // restore database to new name to join
                this.RestoreTo(databaseName, newDatabaseName);
                // The partial update is applied to the restored copy under the temporary name; the
                // live database is only read, never changed, during this step.
                processResult = this.ProcessPartialUpdateInternal(partialUpdatePath, newDatabaseName);

                // The live brand is backed up again and the updated copy is backed up as well; the
                // second backup is the file ReplaceUpdatedDatabases restores under the brand name.
                this._backupDatabaseCommandHandler.Handle(new Commands.TemporarilyBackupDatabaseCommand(databaseName));
                this._backupDatabaseCommandHandler.Handle(new Commands.TemporarilyBackupDatabaseCommand(newDatabaseName));
            }
            catch (Exception exception)
            {
                this._logger.LogError(exception, "An error occured during the import of " + databaseName);
                processResult = BrandUpdateResults.UpdateError;
            }

            // Only a successful result marks the record ready and notifies listeners; any other
            // result, including one returned without an exception, removes the record so the brand
            // is no longer locked.
            if (processResult == BrandUpdateResults.UpdatedSuccuss)
            {
                runningOperation.ReadyToBeApplied = true;
                this._saveRunningBrandOutputOperationCommandHandler.Handle(new Commands.SaveRunningBrandOutputOperationCommand(runningOperation));
                this._messengerService.Send(new BrandOperationReadyToBeAppliedMessage());
            }
            else
            {
                this._deleteRunningBrandOutputOperationCommandHandler.Handle(new Commands.DeleteRunningBrandOutputOperationCommand(runningOperation.Mix2WinBrandName));
            }

            this._messengerService.BeginSend(new ProgressMessage(partialUpdatePath, 100));
            return processResult;
        }

        /// <summary>
        /// Processes the partial update.
        /// The resulting updated brand will be saved to a temporary location which needs to be cleaned up by calling Cleanup()
        /// </summary>
        /// <param name="partialUpdatePath">
        /// The partial update path.
        /// </param>
        /// <param name="databaseName">
        /// The database name.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="partialUpdatePath"/> or <paramref name="databaseName"/> are null.
        /// </exception>
        private BrandUpdateResults ProcessPartialUpdateInternal(string partialUpdatePath, string databaseName)
        {
            // These checks run outside the try block, so their ArgumentException reaches the
            // caller's general catch and is reported as UpdateError.
            partialUpdatePath.ThrowArgumentNullIfNullOrArgumentIfEmpty(nameof(partialUpdatePath));
            databaseName.ThrowArgumentNullIfNullOrArgumentIfEmpty(nameof(databaseName));

            try
            {
                var namedMemoryStreams = this._zipFileHandler.UnzipFilesToNamedMemoryStreams(partialUpdatePath, AppSettings.ZipFilePassword);
                // All Mix2Win brands are passed to the export processor alongside the streams and
                // the target database name, and it decides the outcome.
                var mix2WinBrands = this._getMix2WinBrandsQueryHandler.Handle(new GetMix2WinBrandsQuery());
                var result = this._exportProcessor.ProcessPartialUpdate(namedMemoryStreams, mix2WinBrands, databaseName);

                // An error result returns without resetting the license, so license data reflects
                // the database only after a non-error update.
                if (result == BrandUpdateResults.UpdateError)
                {
                    return result;
                }

                // Any result other than UpdateError resets the license because the brand data it
                // depends on has changed.
                this._licenseService.ResetLicense();
                return result;
            }
            catch (Exception exception)
            {
                // Exceptions from unpacking or processing are logged in full and turned into
                // UpdateError, so the caller never sees them thrown.
                this._logger.Log(LogLevel.Error, exception.ToString());
                return BrandUpdateResults.UpdateError;
            }
        }

        /// <summary>
        /// The get running operations.
        /// </summary>
        /// <returns>
        /// The <see cref="IEnumerable{RunningBrandOutputOperation}"/>.
        /// </returns>
        public IEnumerable<RunningBrandOutputOperation> GetRunningBrandOutputOperations()
        {
            // The first query argument is the ReadyToBeApplied filter, as the named argument in
            // Cleanup shows; ToList makes a snapshot so later record changes do not alter the
            // returned list.
            return this._findRunningBrandOutputOperations.Handle(new FindRunningBrandOutputOperationsQuery(true)).ToList();
        }

        /// <summary>
        /// Replaces the live databases with the updated temporary variants prepared by earlier brand output operations.
        /// </summary>
        public void ReplaceUpdatedDatabases()
        {
            // Selects records that are ready and not already replacing, so an operation
            // interrupted mid-replacement is never picked up again here.
            foreach (RunningBrandOutputOperation runningOperation in this._findRunningBrandOutputOperations.Handle(new FindRunningBrandOutputOperationsQuery(true, false)))
            {
                string brandName = runningOperation.Mix2WinBrandName;
                string updatedBrandName = GenerateTemporaryDatabaseName(brandName);

                try
                {
                    // Persisting ReplacingInProgress before the live database is dropped lets
                    // Cleanup recognise, after a crash, that this update must not be applied a
                    // second time.
                    runningOperation.ReplacingInProgress = true;
                    this._saveRunningBrandOutputOperationCommandHandler.Handle(new Commands.SaveRunningBrandOutputOperationCommand(runningOperation));

                    // drop the original database if it exists
                    this._deleteBrandCommandHandler.Handle(new Commands.DeleteBrandDatabaseCommand(brandName));

                    // Restores the temporary backup under the live name; RestoreTo throws
                    // InvalidOperationException if the backup set is missing, which the filtered
                    // catch below handles.
                    this.RestoreTo(updatedBrandName, brandName);

                    var mix2WinBrands = this._findMix2WinBrandsHandler.Handle(new FindMix2WinBrandsQuery(brandName));

                    // The restored brand is registered again from the brands found for this name,
                    // since the live database was dropped and recreated.
                    this._addBrandsCommandHandler.Handle(new Commands.AddBrandsCommand(mix2WinBrands, brandName));

                    // Execute the same upgrade as when the service was first loaded
                    if (this._databaseUpgradeService.UpgradeBrandDatabases().Any(dur => !dur.Successful))
                    {
                        // The thrown exception is caught by the filter below, which reports
                        // failure and attempts to restore the brand.
                        throw new InvalidOperationException("An error occured in an upgrade script, check the log for details");
                    }

                    this._licenseService.ResetLicense();
                    this._messengerService.Send(new BrandOutputOperationOutcome(runningOperation, true));
                }
                catch (Exception exception) when (exception is SqlException || exception is InvalidOperationException || exception is ArgumentException)
                {
                    this._logger.Log(LogLevel.Error, exception.ToString());
                    this._messengerService.Send(new BrandOutputOperationOutcome(runningOperation, false));
                    this.TryRestore(runningOperation.Mix2WinBrandName);
                }
                catch (DbEntityValidationException exception)
                {
                    var validationErrorMessages =
                        exception.EntityValidationErrors
                            .SelectMany(x => x.ValidationErrors)
                            .Select(x => x.ErrorMessage);

                    // Validation messages from all entities are flattened into one line; two
                    // errors "A" and "B" are logged as "The validation errors are: A; B".
                    var joinedErrorMessages = string.Join("; ", validationErrorMessages);
                    var exceptionMessage = "The validation errors are: " + joinedErrorMessages;
                    this._logger.LogError(exception, exceptionMessage);
                }
                finally
                {
                    // Runs after success and failure alike: the temporary database, the record and
                    // the brand's backup sets are removed, so each prepared update is attempted
                    // only once.
                    this._deleteBrandCommandHandler.Handle(new Commands.DeleteBrandDatabaseCommand(updatedBrandName));
                    this._deleteRunningBrandOutputOperationCommandHandler.Handle(new Commands.DeleteRunningBrandOutputOperationCommand(runningOperation.Mix2WinBrandName));
                    this.RemoveBackupSets(brandName);
                }
            }
        }

        /// <summary>
        /// Checks if there are any brands that have been exported but not yet applied to the database
        /// </summary>
        public bool AnyBrandUpdatesReadyToBeApplied()
        {
            // Shares the single-argument filter used by GetRunningBrandOutputOperations.
            return this._findRunningBrandOutputOperations.Handle(new FindRunningBrandOutputOperationsQuery(true)).Any();
        }

        /// <summary>
        /// Checks if there are any brand updates whose replacement of the database is in progress
        /// </summary>
        public bool AnyBrandUpdateInProgress()
        {
            // Matches records that were ready and already replacing, the state
            // ReplaceUpdatedDatabases persists just before it drops a live database.
            return this._findRunningBrandOutputOperations.Handle(new FindRunningBrandOutputOperationsQuery(true, true)).Any();
        }

        /// <summary>
        /// Tries to cleanup un-applied brand outputs and restore abandoned backup sets
        /// <para>
        /// Should only be used during system start up since otherwise it can remove
        /// ongoing brand output operations
        /// </para>
        /// </summary>
        public void Cleanup()
        {
            // Database repair runs first, before any running-operation record is read or changed.
            this._databaseHelper.RepairDatabases();

            if (this.AnyBrandUpdateInProgress())
            {
                // This only logs; the interrupted operations are handled by the loop below like
                // other leftovers.
                this._logger.Warn("Brand db updates were in progress when M2W stopped working. State of these updates is unknown (i.e. might work, might be broken).");
            }

            // BrandOutputs that are not ready to be applied or were in the process of replacing the different values should both be cleaned up since the
            // replacing step is atomic
            var runningOperations = this._findRunningBrandOutputOperations.Handle(
                new FindRunningBrandOutputOperationsQuery(readyToBeApplied: false))
                .Union(this._findRunningBrandOutputOperations.Handle(
                    new FindRunningBrandOutputOperationsQuery(readyToBeApplied: true, replacingInProgress: true)));

            // ToList fixes the set before the loop deletes and re-saves records, so those changes
            // cannot affect which operations are visited.
            foreach (var runningOperation in runningOperations.ToList())
            {
                this._logger.Info($"Cleaning up {runningOperation.Mix2WinBrandName} (ReadyToBeApplied: {runningOperation.ReadyToBeApplied}, ReplacingInProgress: {runningOperation.ReplacingInProgress}).");

                // The temporary database is dropped for every leftover operation, whatever its
                // flags were.
                this._deleteBrandCommandHandler.Handle(
                    new Commands.DeleteBrandDatabaseCommand(
                        GenerateTemporaryDatabaseName(runningOperation.Mix2WinBrandName)));

                // Every visited record is deleted; only the interrupted-replacement branch below
                // saves it again.
                this._deleteRunningBrandOutputOperationCommandHandler.Handle(new Commands.DeleteRunningBrandOutputOperationCommand(runningOperation.Mix2WinBrandName));

                if (runningOperation.ReadyToBeApplied && runningOperation.ReplacingInProgress)
                {
                    // Re-applying this brand output is NOT allowed! Otherwise it would replace an earlier backup
                    // with an already updated brand (so no "undo" would be possible!)

                    runningOperation.ReplacingInProgress = false;
                    // With both flags false, the saved record is no longer picked up by
                    // ReplaceUpdatedDatabases. Backup sets are kept on this branch because
                    // RemoveBackupSets is called only in the other branch.
                    runningOperation.ReadyToBeApplied = false;
                    this._saveRunningBrandOutputOperationCommandHandler.Handle(
                        new Commands.SaveRunningBrandOutputOperationCommand(runningOperation));
                }
                else
                {
                    // there might be a backup set we have to clean up
                    this.RemoveBackupSets(runningOperation.Mix2WinBrandName);
                }
            }
        }

        /// <summary>
        /// Restores the backup file "&lt;databaseName&gt;.bak" from AppSettings.TempFilesFolder as
        /// a database called newDatabaseName. It reads the logical and physical names stored in the
        /// backup and maps them to new files so the copy does not collide with the source
        /// database's files.
        /// </summary>
        protected void RestoreTo(string databaseName, string newDatabaseName)
        {
            var name = databaseName + ".bak";
            var backupFileLocation = Path.Combine(AppSettings.TempFilesFolder, name);
            var names = this._getBackupSetQueryHandler.Handle(new GetBackupSetQuery(backupFileLocation, true));

            // A missing backup set is logged and turned into InvalidOperationException, which
            // callers either catch in their own handlers or let propagate.
            if (names == null)
            {
                this._logger.Warn("Backup set located at " + backupFileLocation + " could not be found, aborting..");
                throw new InvalidOperationException("Backup set located at " + backupFileLocation + " could not be found");
            }

            PhysicalDatabaseLocation physicalDatabaseLocation = this._getPhysicalDatabaseLocationQueryHandler.Handle();

            // For newDatabaseName "Brand1" the files become "<folder>\Brand1.mdf" and
            // "<folder>\Brand1_log.ldf", with logical names "Brand1" and "Brand1_log".
            var newNames = new DatabaseNames
            {
                DataPhysicalName = Path.Combine(physicalDatabaseLocation.Folder, newDatabaseName + ".mdf"),
                LogPhysicalName = Path.Combine(physicalDatabaseLocation.Folder, newDatabaseName + "_log.ldf"),
                DataLogicalName = newDatabaseName,
                LogLogicalName = newDatabaseName + "_log"
            };

            this._restoreWithMovecommandHandler.Handle(new Commands.RestoreWithMoveDatabaseCommand(newDatabaseName, backupFileLocation, names, newNames, true));
        }

        /// <summary>
        /// Restores the brand through RestoreDatabaseCommand after a failed replacement and resets
        /// the license on success, returning RestoredBackupSet. Only SqlException is caught and
        /// reported as UpdateError; any other exception propagates to the caller.
        /// </summary>
        private BrandUpdateResults TryRestore(string databaseName)
        {
            try
            {
                this._restoreDatabaseCommandHandler.Handle(new Commands.RestoreDatabaseCommand(databaseName));
                this._licenseService.ResetLicense();
                return BrandUpdateResults.RestoredBackupSet;
            }
            catch (SqlException sqlException)
            {
                this._logger.LogError(sqlException, "Unable to restore " + databaseName + ": ", nameof(BrandOutputService));
                return BrandUpdateResults.UpdateError;
            }
        }
    }
}
