/*
 * Carries out the steps of the LocalDB database setup. Each public method returns a
 * ProgramCommandResult and logs its progress through ILogger. The steps check that LocalDB is
 * present and create a shared, running named instance with adjusted logins. Databases on an older
 * SQL Server 2008 named instance are detached, moved into the application data folder, attached
 * and dropped. Missing databases are restored from embedded backups, IDatabaseUpgradeService runs
 * the upgrade scripts, and a server option can be set. Most private helpers catch their own
 * exceptions and return false, so the public methods can log an error and return Failure.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlLocalDb;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Threading;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Data;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using Microsoft.Win32;

namespace JaltaVan.Mix2WinNext.DatabaseController
{
    /// <summary>
    ///   Controller class for the database installation.
    /// </summary>
    internal class Controller
    {
        #region Fields

        private readonly ILogger _logger;
        private readonly IDatabaseHelper _databaseHelper;
        private readonly IDatabaseUpgradeService _databaseUpgradeService;
        /// <summary>
        /// Connection string for the SQL Server 2008 named instance, built once in the constructor.
        /// GetDatabaseDefinitions, DetachDatabase and DropDatabase use it, while the moved
        /// databases are attached with a null second argument instead.
        /// </summary>
        private readonly string _sqlServer2008ConnectionString;

        #endregion

        #region Constructors

        /// <summary>
        ///   Initializes a new instance of the <see cref="Controller" /> class.
        /// </summary>
        public Controller(ILogger logger, IDatabaseHelper databaseHelper, IDatabaseUpgradeService databaseUpgradeService)
        {
            _logger = logger;
            _databaseHelper = databaseHelper;
            _databaseUpgradeService = databaseUpgradeService;
            
            // Uses SQL authentication against the master catalog of the localhost named instance,
            // with the password read through SecureConfigManager during construction. If that
            // lookup throws, the Controller cannot be created.
            _sqlServer2008ConnectionString = new SqlConnectionStringBuilder
            {
                MultipleActiveResultSets = true,
                DataSource = @"localhost\MIX2WINNXT19",
                IntegratedSecurity = false,
                UserID = "sa",
                PersistSecurityInfo = true,
                AsynchronousProcessing = true,
                Password = SecureConfigManager.GetDecryptedValue("EncryptedMix2WinDbPassword"),
                InitialCatalog = "master"
            }.ToString();
        }

        #endregion

        #region Methods

        /// <summary>
        ///   Verifies if SqlServer LocalDb is installed
        /// </summary>
        /// <returns>
        ///   <see cref="ProgramCommandResult.Success" /> when verify of sql server succeeded, otherwise <see cref="ProgramCommandResult.Failure" />.
        /// </returns>
        public ProgramCommandResult VerifyDatabaseInstallation()
        {
            _logger.Info("Verify SQL server LocalDB is installed.");
            // A false result covers both a missing LocalDB and any other failure while reading its
            // version.
            if (!this.IsSqlServerLocalDbInstalled())
            {
                _logger.LogError("An error occured during the installation of sql server.");
                return ProgramCommandResult.Failure;
            }

            return ProgramCommandResult.Success;
        }

        public ProgramCommandResult ConfigureDatabaseInstallation()
        {
            _logger.Info("Persisting LocalDB named instance \"MIX2WINNXT19\"");
            bool instanceAlreadyExisted;
            // The out parameter is assigned on every path, and it is false when an exception
            // occurred.
            if (!this.PersistSqlServerMix2WinInstance("MIX2WINNXT19", out instanceAlreadyExisted))
            {
                _logger.LogError("An error occured during the creation of sql server named instance.");
                return ProgramCommandResult.Failure;
            }

            // Logins are changed only when the instance was created by this call. A rerun against
            // an existing instance returns SkippedAlreadyExists and leaves the logins as they are.
            if (instanceAlreadyExisted)
            {
                _logger.Info("\"MIX2WINNXT19\" LocalDB Instance already exists. Skipped setting SQL authorizations.");
                return ProgramCommandResult.SkippedAlreadyExists;
            }

            _logger.Info("Configure SqlLocalDb \"MIX2WINNXT19\" authorizations.");
            if (!this.SetSqlServerAuthorizations())
            {
                _logger.LogError("An error occured during the configuration of the authorizations in sql server.");
                return ProgramCommandResult.Failure;
            }

            return ProgramCommandResult.Success;
        }

        public ProgramCommandResult RelocateExistingDatabases()
        {
            _logger.Info(@"Check if a mix2winnxt19 Sql2008 instance is present.");
            if (!this.IsSqlServer2008Mix2winnxt19Installed())
            {
                _logger.Info(@"No mix2winnxt19 Sql2008 instance present. Skipping relocating existing databases.");
                return ProgramCommandResult.SkippedDoesNotExists;
            }

            _logger.Info("Detach databases from the SqlServer Express 2008.");
            IReadOnlyList<DatabaseDefinition> databaseDefinitions;
            // On failure databaseDefinitions is null, so this branch must not read it.
            if (!this.DetachSqlServer2008Mix2winnxt19Databases(out databaseDefinitions))
            {
                _logger.LogError("An error occured detaching databases from sql server 2008. Skipping relocating existing databases.");
                return ProgramCommandResult.Failure;
            }

            // An empty list means nothing was detached, so there is nothing to move or drop.
            if (databaseDefinitions.Count == 0)
            {
                _logger.Info("No databases found for relocating.");
                return ProgramCommandResult.Success;
            }

            // Files are moved and attached before the old entries are dropped. If any database
            // fails to move or attach, the drop step does not run and Failure is returned, even
            // though the remaining databases were still processed.
            if (!this.MoveAndAttachDatabases(databaseDefinitions))
            {
                _logger.LogError("An error occured moving and attaching databases.");
                return ProgramCommandResult.Failure;
            }

            if (!this.DropSqlServer2008Mix2winnxt19Databases(databaseDefinitions))
            {
                _logger.LogError("An error occured dropping the dropping databases.");
                return ProgramCommandResult.Failure;
            }

            return ProgramCommandResult.Success;
        }

        public ProgramCommandResult ConfigureDatabases(EmbeddedDatabase database)
        {
            _logger.Info($"Persist \"{database}\" database.");
            if (!this.PersistsSqlDatabase(database))
            {
                _logger.LogError($"An error occured during restore of the \"{database}\" database.");
                return ProgramCommandResult.Failure;
            }

            _logger.Info($"Check if \"{database}\" database is accessible.");
            // Confirms that the database opens by name through ConnectionStrings, whether it was
            // just restored or already existed.
            if (!this.IsSqlDatabasePresent(database.ToString()))
            {
                _logger.LogError($"An error occured connecting to the \"{database}\" database.");
                return ProgramCommandResult.Failure;
            }

            _logger.Info($"Successful created connection to database \"{database}\".");
            return ProgramCommandResult.Success;
        }

        public ProgramCommandResult UpgradeDatabases()
        {
            _logger.Info("Starting database upgrade");
            // Any returns true at the first result whose Successful is false. An empty result
            // counts as success.
            var mainAndUserDatabaseUpgradeFailed = this._databaseUpgradeService
                .RunUpgradeScripts()
                .Any(dur => dur.Successful == false);
            if (mainAndUserDatabaseUpgradeFailed)
            {
                _logger.LogError("An error occured upgrading main and user database.");
                return ProgramCommandResult.Failure;
            }

            // Brand databases are upgraded only after the main and user upgrade reported no
            // failure.
            var brandDatabaseUpgradeFailed = this._databaseUpgradeService
                .UpgradeBrandDatabases()
                .Any(dur => dur.Successful == false);
            if (brandDatabaseUpgradeFailed)
            {
                _logger.LogError("An error occured upgrading brand database(s).");
                return ProgramCommandResult.Failure;
            }

            return ProgramCommandResult.Success;
        }

        public ProgramCommandResult SetSystemConfigParameter(string name, string value)
        {
            // Null or empty arguments throw to the caller here, before the try, instead of
            // producing Failure.
            name.ThrowArgumentNullIfNullOrArgumentIfEmpty(nameof(name));
            value.ThrowArgumentNullIfNullOrArgumentIfEmpty(nameof(value));

            try
            {
                // Only exceptions from this helper call become Failure; they are logged together
                // with the name and the value.
                _databaseHelper.SetDbConfigurationOption(ConnectionStrings.MasterDbConnectionString, name, value);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Error while setting the system configuration setting '{name}' to it's new value => {value}.");
                return ProgramCommandResult.Failure;
            }

            return ProgramCommandResult.Success;
        }

        private bool IsSqlDatabasePresent(string databaseName = null)
        {
            try
            {
                // Without a name, the master connection string is used. ConfigureDatabases always
                // passes a name.
                var connectionString = databaseName == null ? ConnectionStrings.MasterDbConnectionString : ConnectionStrings.GetConnectionString(databaseName);
                using (var connection = new SqlConnection(connectionString))
                {
                    // Opening and closing the connection is the whole test. Any exception, such as
                    // a login or a missing-database error, gives false.
                    connection.Open();
                    connection.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Could not open database \"{databaseName}\".");
                return false;
            }
        }

        private bool IsSqlServerLocalDbInstalled()
        {
            try
            {
                // Reading LatestVersion serves as the probe; the value itself is only logged.
                var version = SqlLocalDbApi.LatestVersion;
                _logger.Info($"SqlLocalDb version {version}.");
                return true;
            }
            catch (InvalidOperationException ex)
            {
                _logger.LogError(ex, "SqlLocalDb not installed.");
                return false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception occured querying SqlLocalDb.");
                return false;
            }
        }

        private bool IsSqlServer2008Mix2winnxt19Installed()
        {
            try
            {
                // The registry view is chosen by operating system bitness, so a 32-bit process on
                // a 64-bit system still reads the 64-bit hive.
                var registryView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;

                _logger.Info($@"Searching registryview {registryView}.");
                string value;
                // Reads the value for the named instance under the software registry key. When the
                // key is not found, value may be null and then shows as empty in the log line
                // below.
                var keyFound = registryView.TryGetSoftwareRegistryKeyFieldValue(
                    @"Microsoft\Microsoft SQL Server\Instance Names\SQL",
                    @"MIX2WINNXT19", out value);
                _logger.Info(@"Registry " + (keyFound ? "found" : "not found") + @", value """ + value + @""". (Expects ""MSSQL10_50.MIX2WINNXT19"")");

                // The old instance counts as installed only if the key exists and the value
                // matches the expected text exactly, compared ordinally and case-sensitively.
                return keyFound && string.Equals(value, "MSSQL10_50.MIX2WINNXT19");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, @"Exception occured checking registry for Sql 2008 instances.");
                return false;
            }
        }

        private bool PersistSqlServerMix2WinInstance(string instanceName, out bool alreadyExists)
        {
            try
            {
                // The instance info is read again after every create, stop, share and start, so
                // each later check sees the current state.
                var instance = SqlLocalDbApi.GetInstanceInfo(instanceName);
                if (!instance.Exists)
                {
                    // The out flag is assigned on every path. It decides whether
                    // ConfigureDatabaseInstallation changes the logins.
                    alreadyExists = false;
                    _logger.Info($"SqlLocalDb instance \"{instanceName}\" does not exists. Creating...");
                    SqlLocalDbApi.CreateInstance(instanceName);
                    instance = SqlLocalDbApi.GetInstanceInfo(instanceName);
                    _logger.Info("Instance created.");
                }
                else
                {
                    _logger.Info($"SqlLocalDb instance \"{instanceName}\" already exists.");
                    alreadyExists = true;
                }

                if (!instance.IsShared)
                {
                    _logger.Info("Instance is not set to shared...");
                    // A running instance is stopped before it is shared and started again further
                    // down.
                    if (instance.IsRunning)
                    {
                        _logger.Info("Stopping first...");
                        SqlLocalDbApi.StopInstance(instanceName);
                        instance = SqlLocalDbApi.GetInstanceInfo(instanceName);
                        _logger.Info("Stopped.");
                    }

                    _logger.Info("Setting instance to shared...");
                    // The instance is shared under the same name it already has.
                    SqlLocalDbApi.ShareInstance(instanceName, instanceName);
                    instance = SqlLocalDbApi.GetInstanceInfo(instanceName);
                    // Sharing is checked against fresh info. If it did not take effect, the method
                    // returns false and the instance may be left stopped.
                    if (!instance.IsShared)
                    {
                        _logger.LogError($"SqlLocalDb Instance \"{instanceName}\" was not shared.");
                        return false;
                    }

                    _logger.Info("Shared.");
                }

                if (!instance.IsRunning)
                {
                    _logger.Info("Instance is not running. Starting...");
                    SqlLocalDbApi.StartInstance(instanceName);
                    instance = SqlLocalDbApi.GetInstanceInfo(instanceName);

                    if (!instance.IsRunning)
                    {
                        _logger.LogError($"SqlLocalDb Instance \"{instanceName}\" was not started.");
                        return false;
                    }

                    _logger.Info("Started.");
                }
                else
                {
                    _logger.Info("Instance is running.");
                }

                // This point is reached only with a running instance, so the result is true unless
                // the info reports that the instance is missing.
                return instance.Exists && instance.IsRunning;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Unable to create SqlLocalDb instance \"{instanceName}\".");
                alreadyExists = false;
                return false;
            }
        }
        /// <summary>
        /// Switches the new instance from Windows login to SA: the integrated login first enables
        /// SA, and the Windows login is removed afterwards. The order matters, because the
        /// integrated login is the one doing the enabling.
        /// </summary>
        private bool SetSqlServerAuthorizations()
        {
            try
            {
                _logger.Info(@"Logging in with default installed integrated security to enable SA.");
                _databaseHelper.ResetDefaultLogin();
                _logger.Info(@"SA login enabled.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Could not set SA authorization on \"(LocalDb)\\.\\MIX2WINNXT19\" with integrated security.");
                return false;
            }

            var userName = $@"{Environment.UserDomainName}\{Environment.UserName}";
            try
            {
                _logger.Info(@"Waiting 5 seconds to release the SA login.");
                // A fixed 5000 ms pause separates enabling SA from removing the Windows login.
                Thread.Sleep(5000);

                _logger.Info($@"Removing default installed integrated security login for ""{userName}"".");
                // If this fails, the method returns false with SA already enabled and the Windows
                // login still present.
                _databaseHelper.RemoveLogin(userName);
                _logger.Info(@"Integrated security login removed.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $@"Could not remove integrated login on ""(LocalDb)\.\MIX2WINNXT19"" for ""{userName}"".");
                return false;
            }

            return true;
        }

        private bool PersistsSqlDatabase(EmbeddedDatabase database)
        {
            var doesDatabaseExists = false;

            try
            {
                doesDatabaseExists = _databaseHelper.DoesDatabaseExists(database.ToString());
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Could not check if \"{database}\" exists.");
                return false;
            }

            // An existing database is left as it is; nothing is restored over it.
            if (doesDatabaseExists)
            {
                _logger.Info($"Database \"{database}\" exists. Skipping restore.");
                return true;
            }

            _logger.Info("Starting restore...");

            var dbFileName = $"{database}.bak";
            // The backup goes into the temp folder named after the enum value. For example, a
            // value named Sales is written to "<temp>\Sales.bak".
            var dbFilePath = Path.Combine(Path.GetTempPath(), dbFileName);
            try
            {
                _logger.Info($@"Extracting ""{dbFileName}"" to ""{dbFilePath}"".");
                // A missing EmbeddedResourceNameAttribute or a missing resource throws inside this
                // try, so it is logged and returns false instead of escaping.
                var resourceName = GetEmbeddedResourceName(database);
                this.ExtractResourceFile(resourceName, dbFilePath);

                _logger.Info($@"Restoring ""{database}"" from ""{dbFilePath}"".");
                _databaseHelper.RestoreDatabase(database.ToString(), dbFilePath);
                _logger.Info($@"""{database}"" restored.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Could not restore \"{database}\".");
                return false;
            }
            finally
            {
                // Runs after both success and failure, so the extracted backup is removed from the
                // temp folder in either case.
                if (File.Exists(dbFilePath))
                {
                    _logger.Info($@"Deleting ""{dbFilePath}"".");
                    File.Delete(dbFilePath);
                }
            }

            return true;
        }

        private bool DetachSqlServer2008Mix2winnxt19Databases(out IReadOnlyList<DatabaseDefinition> databaseDefinitions)
        {
            try
            {
                _logger.Info("Retrieving list of databases.");
                // The list is read before any database is detached. The same list is later used
                // for moving, attaching and dropping.
                databaseDefinitions = _databaseHelper.GetDatabaseDefinitions(_sqlServer2008ConnectionString);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception occured retrieving databases from the SqlServer2008 Mix2winnxt19 instance.");
                databaseDefinitions = null;
                return false;
            }

            if (databaseDefinitions.Count == 0)
            {
                _logger.Info("No databases found.");
                return true;
            }

            _logger.Info($"Detaching {databaseDefinitions.Count:N0} databases.");
            // Detaches one database at a time. The first failure ends the loop, leaving earlier
            // databases detached and later ones still attached.
            foreach (var databaseDefinition in databaseDefinitions)
            {
                try
                {
                    _databaseHelper.DetachDatabase(databaseDefinition.DatabaseName, _sqlServer2008ConnectionString);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, $"Exception occured detaching database \"{databaseDefinition.DatabaseName}\".");
                    return false;
                }
            }

            return true;
        }

        private bool DropSqlServer2008Mix2winnxt19Databases(IReadOnlyList<DatabaseDefinition> databaseDefinitions)
        {
            _logger.Info($"Dropping {databaseDefinitions.Count:N0} databases.");
            // Stops at the first failed drop, in the same way as the detach loop.
            foreach (var databaseDefinition in databaseDefinitions)
            {
                try
                {
                    _databaseHelper.DropDatabase(databaseDefinition.DatabaseName, _sqlServer2008ConnectionString);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, $"Exception occured detaching database \"{databaseDefinition.DatabaseName}\".");
                    return false;
                }
            }

            return true;
        }

        private bool MoveAndAttachDatabases(IReadOnlyList<DatabaseDefinition> databaseDefinitions)
        {
            // Failures are recorded instead of ending the loop, so each database gets its own move
            // and attach attempt.
            var atleastOneDatabaseFailed = false;
            foreach (var dbDef in databaseDefinitions)
            {
                this._logger.Info($"Start relocating \"{dbDef.DatabaseName}\".");

                // Only the file names are kept and placed under AppSettings.DataFolder. For
                // example, C:\Old\Sales.mdf moves to <DataFolder>\Sales.mdf.
                var dataFileName = Path.GetFileName(dbDef.PrimaryDataFileLocation);
                var logFileName = Path.GetFileName(dbDef.TransactionLogFileLocation);
                var mix2winDataFileLocation = Path.Combine(AppSettings.DataFolder, dataFileName);
                var mix2winDataLogFileLocation = Path.Combine(AppSettings.DataFolder, logFileName);

                try
                {
                    // If the data file moves but the log file fails, the data file stays at its
                    // new location.
                    MoveDatabaseFile(dbDef.PrimaryDataFileLocation, mix2winDataFileLocation);
                    MoveDatabaseFile(dbDef.TransactionLogFileLocation, mix2winDataLogFileLocation);
                }
                catch (Exception ex)
                {
                    this._logger.LogError(ex, $"Exception occured moving database files for \"{dbDef.DatabaseName}\".");
                    atleastOneDatabaseFailed = true;
                    // A database whose files did not move is not attached.
                    continue;
                }

                try
                {
                    // Attaches under the original name with the new file paths; the second
                    // argument is null.
                    _databaseHelper.AttachDatabase(
                        new DatabaseDefinition(dbDef.DatabaseName, mix2winDataFileLocation, mix2winDataLogFileLocation), null);
                }
                catch (Exception ex)
                {
                    this._logger.LogError(ex, $"Exception occured attaching database \"{dbDef.DatabaseName}\".");
                    atleastOneDatabaseFailed = true;
                }
            }

            return !atleastOneDatabaseFailed;
        }

        private void MoveDatabaseFile(string fromPath, string toPath)
        {
            // A missing source throws FileNotFoundException, which MoveAndAttachDatabases logs as
            // a failure for that database.
            if (!File.Exists(fromPath))
            {
                throw new FileNotFoundException("Unable to move databasefile. Sourcefile not found.", fromPath);
            }

            // Any file already at the destination is deleted first, because File.Move does not
            // overwrite.
            if (File.Exists(toPath))
            {
                this._logger.Info($@"Deleting existing file at ""{toPath}"".");
                File.Delete(toPath);
            }

            this._logger.Info($@"Moving file from ""{fromPath}"" to ""{toPath}"".");
            File.Move(fromPath, toPath);

            var fileName = Path.GetFileName(toPath);
            var userName = $@"{Environment.UserDomainName}\{Environment.UserName}";

            this._logger.Info($"Setting access rule protection on \"{fileName}\" and adding access rule for \"{userName}\".");
            var fileSecurity = File.GetAccessControl(toPath);
            // SetAccessRuleProtection(false, false) lets the file inherit rules from its folder.
            // The full-control rule for the current user is then added explicitly.
            fileSecurity.SetAccessRuleProtection(false, false);
            fileSecurity.AddAccessRule(new FileSystemAccessRule(userName, FileSystemRights.FullControl, AccessControlType.Allow));
            File.SetAccessControl(toPath, fileSecurity);

            var fileAttributes = File.GetAttributes(toPath);
            // Clears only the read-only bit; for example, ReadOnly|Archive becomes Archive.
            if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                this._logger.Info($@"Removing readonly attribute on ""{fileName}"".");
                File.SetAttributes(toPath, fileAttributes & ~FileAttributes.ReadOnly);
            }
        }

        private void ExtractResourceFile(string resourceName, string toPath)
        {
            var assembly = Assembly.GetExecutingAssembly();

            // The resource name is checked against the manifest list first, so
            // GetManifestResourceStream is only called with a name that exists.
            if (!assembly.GetManifestResourceNames().Contains(resourceName))
            {
                this._logger.LogError($@"No embedded resource found with resourceName ""{resourceName}"".");
                throw new KeyNotFoundException($@"Resource ""{resourceName}"" was not found in this assembly.");
            }

            using (var @from = assembly.GetManifestResourceStream(resourceName))
            using (var to = new FileStream(toPath, FileMode.Create, FileAccess.Write))
            {
                this._logger.Info($@"Copying manifest resource stream ""{resourceName}"" to ""{toPath}"".");
                @from.CopyTo(to);
            }
        }

        private static string GetEmbeddedResourceName<TValue>(TValue value)
        {
            // Looks up the field named by value.ToString() on TValue and reads its
            // EmbeddedResourceNameAttribute. This is how each EmbeddedDatabase member maps to its
            // embedded backup.
            var attribute =
                typeof(TValue).GetField(value.ToString())
                    .GetCustomAttribute<EmbeddedResourceNameAttribute>();

            if (attribute == null)
            {
                // A member without the attribute cannot be restored. PersistsSqlDatabase catches
                // this exception and returns false.
                throw new InvalidOperationException(
                    $"Value \"{value}\" of type \"{typeof(TValue)}\" does not have a \"{nameof(EmbeddedResourceNameAttribute)}\".");
            }

            return attribute.ResourceName;
        }
        #endregion
    }
}
