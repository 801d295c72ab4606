/*
 * Manages SQL Server databases and logins by building T-SQL commands and running them through one
 * ISqlDataContext created for the master connection string. Public methods that take a
 * connectionString pass it through, and null falls back to the master context inside
 * SqlDataContext. Database names always travel as parameters and reach dynamic SQL only through
 * QUOTENAME, either bracketed as identifiers or quote-escaped as literals. Several operations are
 * composed: DropDatabase first kills other sessions, DetachDatabase goes single-user then offline
 * before detaching, and RepairDatabases reads databases needing attention and brings each online,
 * resets its access or drops it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.CompilerServices;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Data;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Common
{
    public class DatabaseHelper : IDatabaseHelper
    {
        private readonly ILogger _logger;
        private readonly ISqlDataContext _sqlDataContext;
        /// <summary>
        /// Set on each command, but SqlDataContext replaces it with its own 60-second value for
        /// reader and non-query calls. So it takes effect only for ExecuteScalar.
        /// </summary>
        private const int TimeOutInSeconds = 300;

        public DatabaseHelper(ILogger logger, SqlDataContext.Factory sqlDataContextFactory)
        {
            _logger = logger;
            _sqlDataContext = sqlDataContextFactory(ConnectionStrings.MasterDbConnectionString);
        }

        public void CloseAllConnections(string databaseName)
        {
            CloseAllConnections(databaseName, null);
        }

        private void CloseAllConnections(string databaseName, string connectionString)
        {
            var command = new SqlCommand
            {
                CommandTimeout = TimeOutInSeconds,
                CommandText = @"DECLARE @SQL VARCHAR(MAX) 
                                    SELECT @SQL = COALESCE(@SQL,'') + 'Kill ' + Convert(varchar, SPId) + ';' 
                                    FROM MASTER..SysProcesses 
                                    WHERE DBId = DB_ID(@dbName) AND SPId <> @@SPId 
                                    EXEC(@SQL)"
            };

            command.Parameters.AddWithValue("@dbName", databaseName);

            ExecuteNonQueryAndLog(command, connectionString);
        }

        /// <summary>
        /// Sessions are killed first because an open connection to the database would block DROP
        /// DATABASE. USE MASTER switches away from the target, and a database that does not exist
        /// makes the call a no-op.
        /// </summary>
        public void DropDatabase(string databaseName, string connectionString = null)
        {
            CloseAllConnections(databaseName, connectionString);

            var command = new SqlCommand
            {
                CommandTimeout = TimeOutInSeconds,
                CommandText = @"DECLARE @Sql NVARCHAR(MAX) = 'IF EXISTS(SELECT name FROM sys.databases WHERE name = ' + QUOTENAME(@dbName,'''') + ') 
                                BEGIN USE MASTER; DROP DATABASE ' + QUOTENAME(@dbName) + '; END' EXEC (@Sql)"
            };

            command.Parameters.AddWithValue("@dbName", databaseName);

            ExecuteNonQueryAndLog(command, connectionString);
        }

        public void SetSingleUserMode(string databaseName, string connectionString = null)
        {
            SetUserAccess(databaseName, UserAccess.SINGLE_USER, connectionString);
        }

        /// <summary>
        /// Rejects null or empty arguments up front. It then turns on 'show advanced options' and
        /// runs RECONFIGURE before sp_configure, because advanced options can only be set once
        /// shown. The option name and value are both passed as quote-escaped literals.
        /// </summary>
        public void SetDbConfigurationOption(string connectionString, string optionName, string value)
        {
            StringUtils.ThrowArgumentNullIfNullOrArgumentIfEmpty(connectionString, nameof(connectionString));
            StringUtils.ThrowArgumentNullIfNullOrArgumentIfEmpty(optionName, nameof(optionName));
            StringUtils.ThrowArgumentNullIfNullOrArgumentIfEmpty(value, nameof(value));

            var command = new SqlCommand
            {
                CommandTimeout = TimeOutInSeconds,
                CommandText = @"DECLARE @Sql NVARCHAR(MAX) = 'exec sp_configure ''show advanced options'', 1;RECONFIGURE;exec sp_configure ' + QUOTENAME(@OptionName,'''') + ', ' + QUOTENAME(@OptionValue,'''')  + ';' EXEC (@Sql)"
            };

            command.Parameters.AddWithValue("@OptionName", optionName);
            command.Parameters.AddWithValue("@OptionValue", value);

            ExecuteNonQueryAndLog(command, connectionString);
        }

        /// <summary>
        /// Kills sessions on the default connection, then backs up to destinationFolder, or to the
        /// configured backup folder when that is null or empty. With addTimeStamp, database Sales
        /// gets the file name Sales_ plus the eight-digit local date plus the backup extension.
        /// Without it, the same file name is used every time. If the database does not exist, no
        /// backup is made and no error is raised.
        /// </summary>
        public void BackupDatabase(string databaseName, string destinationFolder, bool addTimeStamp = false)
        {
            CloseAllConnections(databaseName);

            var databaseBackupFolder = string.IsNullOrEmpty(destinationFolder) ? AppSettings.DbBackupFolder : destinationFolder;
            var backupFileName = Path.Combine(databaseBackupFolder, databaseName + AppSettings.BackupFileExtension);
            if (addTimeStamp)
            {
                backupFileName = Path.Combine(databaseBackupFolder, databaseName + "_" + DateTime.Now.ToString("yyyyMMdd") + AppSettings.BackupFileExtension);
            }
            var command = new SqlCommand
            {
                CommandTimeout = TimeOutInSeconds,
                CommandText = @"DECLARE @Sql NVARCHAR(MAX) = 'IF EXISTS(SELECT name FROM sys.databases WHERE name = ' + QUOTENAME(@dbName,'''') + ') 
                                    BACKUP DATABASE ' + QUOTENAME(@dbName) + ' 
                                    TO DISK = ' + QUOTENAME(@fileTarget,'''') + ';' EXEC (@Sql)"
            };

            command.Parameters.AddWithValue("@dbName", databaseName);
            command.Parameters.AddWithValue("@fileTarget", backupFileName);

            ExecuteNonQueryAndLog(command);
        }

        /// <summary>
        /// Connects with Windows authentication to the LocalDB instance named in the builder, not
        /// through the master context. It then enables the named login and sets its password from a
        /// configuration entry that is decrypted at call time.
        /// </summary>
        public void ResetDefaultLogin()
        {
            var connectionStringbuilder = new SqlConnectionStringBuilder
            {
                DataSource = @"(LocalDb)\.\MIX2WINNXT19",
                IntegratedSecurity = true
            };

            var command = new SqlCommand
            {
                CommandText =
                    @"DECLARE @Sql NVARCHAR(max) = 'ALTER LOGIN ' + QUOTENAME(@User) + ' ENABLE; ALTER LOGIN ' + QUOTENAME(@User) + ' WITH PASSWORD = ' + QUOTENAME(@Password, '''') + ';' EXEC (@Sql)",
                CommandTimeout = TimeOutInSeconds
            };
            command.Parameters.AddWithValue("@User", "sa");
            command.Parameters.AddWithValue("@Password", SecureConfigManager.GetDecryptedValue("EncryptedMix2WinDbPassword"));
            ExecuteNonQueryAndLog(command, connectionStringbuilder.ToString());
        }

        /// <summary>
        /// Uses a cursor to issue one KILL for each session opened by the login, then drops the
        /// login. The sessions are ended first because SQL Server will not drop a login that is
        /// still connected.
        /// </summary>
        public void RemoveLogin(string username)
        {
            var command = new SqlCommand
            {
                CommandTimeout = TimeOutInSeconds,
                CommandText =
                    @"DECLARE sessionsToKill CURSOR FAST_FORWARD FOR
                                  SELECT session_id
                                  FROM sys.dm_exec_sessions
                                  WHERE login_name = @User
                              OPEN sessionsToKill

                              DECLARE @sessionId INT
                              DECLARE @statement NVARCHAR(200)

                              FETCH NEXT FROM sessionsToKill INTO @sessionId

                              WHILE @@FETCH_STATUS = 0
                              BEGIN
                                  PRINT 'Killing session ' + CAST(@sessionId AS NVARCHAR(20)) + ' for login ' + @User

                                  SET @statement = 'KILL ' + CAST(@sessionId AS NVARCHAR(20))
                                  EXEC sp_executesql @statement

                                  FETCH NEXT FROM sessionsToKill INTO @sessionId
                              END

                              CLOSE sessionsToKill
                              DEALLOCATE sessionsToKill

                              PRINT 'Dropping login ' + @User
                              SET @statement = 'DROP LOGIN ' + QUOTENAME(@User)
                              EXEC sp_executesql @statement"
            };

            command.Parameters.AddWithValue("@User", username);
            ExecuteNonQueryAndLog(command);
        }

        /// <summary>
        /// COUNT returns an int, and a null scalar is replaced by 0, so the cast unboxes an int.
        /// Any count above zero means the database exists.
        /// </summary>
        public bool DoesDatabaseExists(string databaseName, string connectionString = null)
        {
            var command = new SqlCommand
            {
                CommandTimeout = TimeOutInSeconds,
                CommandText = @"SELECT COUNT(*) FROM sys.databases WHERE NAME = @DatabaseName"
            };

            command.Parameters.AddWithValue("@DatabaseName", databaseName);
            var result = ExecuteScalarAndLog(command, connectionString) ?? 0;
            return (int) result > 0;
        }

        /// <summary>
        /// Does nothing when the backup file is missing. REPLACE overwrites an existing database of
        /// the same name. The MOVE clauses require the backup's logical file names to be exactly
        /// databaseName and databaseName_log. For example, for Sales they restore to Sales.mdf and
        /// Sales_log.ldf in the configured data folder.
        /// </summary>
        public void RestoreDatabase(string databaseName, string databasePath)
        {
            if (File.Exists(databasePath))
            {
                var command = new SqlCommand
                {
                    CommandTimeout = TimeOutInSeconds,
                    CommandText =
                        @"RESTORE DATABASE @DatabaseName FROM DISK = @DatabaseSourceFolder
                              WITH
                                  REPLACE,
                                  MOVE @DatabaseName TO @DatabaseTargetFolder,
                                  MOVE @DatabaseLogName TO @DatabaseLogTargetFolder"
                };

                // The PASSWORD option is appended after the MOVE clauses as one more WITH option,
                // and its value is decrypted from configuration.
                if (IsBackupPasswordProtected(databasePath))
                {
                    command.CommandText += ", PASSWORD=@Password";
                    command.Parameters.AddWithValue("@Password", SecureConfigManager.GetDecryptedValue("EncryptedBrandOutputPassword"));
                }

                command.Parameters.AddWithValue("@DatabaseName", databaseName);
                command.Parameters.AddWithValue("@DatabaseLogName", databaseName + "_log");
                command.Parameters.AddWithValue("@DatabaseSourceFolder", databasePath);
                command.Parameters.AddWithValue("@DatabaseTargetFolder", Path.Combine(AppSettings.DataFolder, databaseName + ".mdf"));
                command.Parameters.AddWithValue("@DatabaseLogTargetFolder", Path.Combine(AppSettings.DataFolder, databaseName + "_log.ldf"));
                ExecuteNonQueryAndLog(command);
            }
        }

        /// <summary>
        /// Joins each non-system database to its data file (type 0) and its log file (type 1). A
        /// database with several data or log files yields one definition per combination, and the
        /// list is empty when there are none.
        /// </summary>
        public IReadOnlyList<DatabaseDefinition> GetDatabaseDefinitions(string connectionString = null)
        {
            var result = new List<DatabaseDefinition>();
            var command = new SqlCommand
            {
                CommandTimeout = TimeOutInSeconds,
                CommandText =
                    @"SELECT DB.name as 'Database', MDF.physical_name as 'MdfFile', LDF.physical_name as 'LdfFile'
                                FROM sys.databases DB
                                INNER JOIN sys.master_files MDF ON DB.database_id = MDF.database_id AND MDF.[type] = 0
                                INNER JOIN sys.master_files LDF ON DB.database_id = LDF.database_id AND LDF.[type] = 1
                                WHERE DB.name NOT IN ('master', 'model', 'msdb', 'tempdb')"
            };

            ExecuteReaderAndLog(command, reader =>
            {
                var databaseName = reader["Database"].ToString();
                var databaseDateFile = reader["MdfFile"].ToString();
                var databaseLogDatafile = reader["LdfFile"].ToString();
                result.Add(new DatabaseDefinition(databaseName, databaseDateFile, databaseLogDatafile));
            }, connectionString);
            return result;
        }

        public void DetachDatabase(string databaseName, string connectionString = null)
        {
            SetSingleUserMode(databaseName, connectionString);
            TakeDatabaseOffline(databaseName, connectionString);

            var command = new SqlCommand()
            {
                CommandTimeout = TimeOutInSeconds,
                CommandType = CommandType.StoredProcedure,
                CommandText = "sp_detach_db"
            };

            command.Parameters.AddWithValue("@dbname", databaseName);
            command.Parameters.AddWithValue("@skipchecks", true);

            ExecuteNonQueryAndLog(command, connectionString);
        }

        public void AttachDatabase(DatabaseDefinition databaseDefinition, string connectionString = null)
        {
            var command = new SqlCommand()
            {
                CommandTimeout = TimeOutInSeconds,
                CommandType = CommandType.StoredProcedure,
                CommandText = "sp_attach_db"
            };

            command.Parameters.AddWithValue("@dbname", databaseDefinition.DatabaseName);
            command.Parameters.AddWithValue("@filename1", databaseDefinition.PrimaryDataFileLocation);
            command.Parameters.AddWithValue("@filename2", databaseDefinition.TransactionLogFileLocation);

            ExecuteNonQueryAndLog(command, connectionString);
        }

        /// <summary>
        /// The flag is overwritten for every backup-set row in the header, so it reflects the last
        /// row read. It stays false when the file is missing or the header has no rows.
        /// </summary>
        public bool IsBackupPasswordProtected(string path)
        {
            var isPasswordProtected = false;
            if (File.Exists(path))
            {
                var command = new SqlCommand
                {
                    CommandTimeout = TimeOutInSeconds,
                    CommandText = @"RESTORE HEADERONLY FROM DISK=@path"
                };
                command.Parameters.AddWithValue("@path", path);
                ExecuteReaderAndLog(command, reader =>
                {
                    var databaseName = reader["BackupName"].ToString();
                    isPasswordProtected = databaseName.Equals("*** PASSWORD PROTECTED ***");

                });
            }

            return isPasswordProtected;
        }

        /// <summary>
        /// Selects non-system databases that are not ONLINE (state &gt; 0) or not MULTI_USER
        /// (user_access &gt; 0), and handles each row while the reader is still open; the nested
        /// calls run on connections that SqlDataContext opens separately. A database that is
        /// OFFLINE (6) and SINGLE_USER (1) is brought online and then set to MULTI_USER. An ONLINE
        /// but RESTRICTED_USER database only has its access reset. Any other state, such as SUSPECT
        /// (4), is logged and the database is dropped.
        /// </summary>
        public void RepairDatabases()
        {
            const string query = @"SELECT Name, state, state_desc, user_access, user_access_desc 
                                FROM master.sys.databases 
                                WHERE Name NOT IN('master', 'tempdb', 'model', 'msdb') 
                                AND (state > 0 OR user_access > 0)";

            var command = new SqlCommand { CommandTimeout = TimeOutInSeconds, CommandText = query };

            ExecuteReaderAndLog(command, reader =>
            {
                var databaseName = reader["Name"].ToString();
                var state = Convert.ToByte(reader["state"]);
                var stateString = reader["state_desc"].ToString();
                var userAccess = Convert.ToByte(reader["user_access"]);
                var userAccessString = reader["user_access_desc"].ToString();
                _logger.Warn($"{databaseName} needs attention (state: {stateString}, access mode: {userAccessString})", LogCategory.Database.ToString());
                if (state == (byte)State.ONLINE || state == (byte)State.OFFLINE)
                {
                    if (state == (byte)State.OFFLINE)
                    {
                        BringDatabaseOnline(databaseName);
                    }

                    if (userAccess > (byte)UserAccess.MULTI_USER)
                    {
                        SetUserAccess(databaseName, UserAccess.MULTI_USER);
                    }
                }
                else
                {
                    _logger.Info($"Database {databaseName} is in a state from which it can't be recovered.", LogCategory.Database.ToString());
                    DropDatabase(databaseName);
                }
            });
        }

        /// <summary>
        /// The access mode is the enum member's name, so only MULTI_USER, SINGLE_USER or
        /// RESTRICTED_USER can reach the unquoted SET clause. ROLLBACK IMMEDIATE rolls back other
        /// sessions' open transactions instead of waiting for them. The log label becomes, for
        /// example, SetUserAccess SINGLE_USER.
        /// </summary>
        private void SetUserAccess(string databaseName, UserAccess userAccess, string connectionString = null)
        {
            const string Format = "DECLARE @Sql NVARCHAR(MAX) = 'IF EXISTS(SELECT name FROM sys.databases WHERE name = ' + QUOTENAME(@dbName,'''') + ') " +
                "BEGIN USE MASTER; ALTER DATABASE ' + QUOTENAME(@dbName) + ' SET ' + @userAccess + ' WITH ROLLBACK IMMEDIATE; END' EXEC (@Sql)";

            var command = new SqlCommand { CommandTimeout = TimeOutInSeconds, CommandText = Format };
            command.Parameters.AddWithValue("@dbName", databaseName);
            command.Parameters.AddWithValue("@userAccess", Enum.GetName(typeof(UserAccess), userAccess));
            ExecuteNonQueryAndLog(command, connectionString, nameof(SetUserAccess) + " " + userAccess);
        }

        /// <summary>
        /// Like the other ALTER DATABASE helpers, this does nothing when the database does not
        /// exist.
        /// </summary>
        private void BringDatabaseOnline(string databaseName, string connectionString = null)
        {
            const string Format = "DECLARE @Sql NVARCHAR(MAX) = 'IF EXISTS(SELECT name FROM sys.databases WHERE name = ' + QUOTENAME(@dbName,'''') + ') " +
                "BEGIN USE MASTER; ALTER DATABASE ' + QUOTENAME(@dbName) + ' SET ONLINE; END' EXEC (@Sql)";

            var command = new SqlCommand { CommandTimeout = TimeOutInSeconds, CommandText = Format };
            command.Parameters.AddWithValue("@dbName", databaseName);
            ExecuteNonQueryAndLog(command, connectionString);
        }

        private void TakeDatabaseOffline(string databaseName, string connectionString = null)
        {
            const string Format = "DECLARE @Sql NVARCHAR(MAX) = 'IF EXISTS(SELECT name FROM sys.databases WHERE name = ' + QUOTENAME(@dbName,'''') + ') " +
                "BEGIN USE MASTER; ALTER DATABASE ' + QUOTENAME(@dbName) + ' SET OFFLINE; END' EXEC (@Sql)";

            var command = new SqlCommand { CommandTimeout = TimeOutInSeconds, CommandText = Format };
            command.Parameters.AddWithValue("@dbName", databaseName);
            ExecuteNonQueryAndLog(command, connectionString);
        }

        #region Private Methods

        /// <summary>
        /// CallerMemberName fills message with the calling method's name, which gives log pairs
        /// such as Begin DropDatabase and End DropDatabase. The End entry is not written when the
        /// context throws.
        /// </summary>
        private void ExecuteReaderAndLog(SqlCommand command, Action<IDataReader> action, string connectionString = null, 
            [CallerMemberName] string message = null)
        {
            _logger.Log(LogLevel.Info, "Begin " + message, LogCategory.Database.ToString());
            _sqlDataContext.ExecuteReader(command, action, connectionString);
            _logger.Log(LogLevel.Info, "End " + message, LogCategory.Database.ToString());
        }

        private void ExecuteNonQueryAndLog(SqlCommand command, string connectionString = null, 
            [CallerMemberName] string message = null)
        {
            _logger.Log(LogLevel.Info, "Begin " + message, LogCategory.Database.ToString());
            _sqlDataContext.ExecuteNonQuery(command, connectionString);
            _logger.Log(LogLevel.Info, "End " + message, LogCategory.Database.ToString());
        }

        /// <summary>
        /// Same logging pattern as the other helpers; it returns whatever the context returns,
        /// which may be null.
        /// </summary>
        private object ExecuteScalarAndLog(SqlCommand command, string connectionString = null,
            [CallerMemberName] string message = null)
        {
            _logger.Log(LogLevel.Info, "Begin " + message, LogCategory.Database.ToString());
            var retVal = _sqlDataContext.ExecuteScalar(command, connectionString);
            _logger.Log(LogLevel.Info, "End " + message, LogCategory.Database.ToString());
            return retVal;
        }

        #endregion

        /// <summary>
        /// Values 0 to 7 mirror the state codes in sys.databases that RepairDatabases compares
        /// against.
        /// </summary>
        private enum State : byte
        {
            ONLINE,
            RESTORING,
            RECOVERING,
            RECOVERY_PENDING,
            SUSPECT,
            EMERGENCY,
            OFFLINE,
            COPYING
        }

        /// <summary>
        /// Values 0 to 2 mirror the user_access codes in sys.databases, and SetUserAccess uses the
        /// member names verbatim as SQL keywords.
        /// </summary>
        private enum UserAccess : byte
        {
            MULTI_USER,
            SINGLE_USER,
            RESTRICTED_USER
        }
    }
}
