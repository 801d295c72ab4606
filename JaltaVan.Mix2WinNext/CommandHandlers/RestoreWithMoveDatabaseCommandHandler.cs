/*
 * Restores a database from a backup, moves its data and log files to new locations, and renames
 * their logical names where they differ. Handle reads the brand password first and then requires
 * the backup file to exist. Next it sets single-user mode through the helper. On one master
 * connection it runs RESTORE with MOVE clauses and then up to two ALTER DATABASE renames, all
 * through the same SqlCommand with its five-minute timeout. Pools are cleared afterwards.
 * SqlExceptions are logged and rethrown, while a missing file surfaces as an
 * InvalidOperationException that this handler does not log.
 */
using System;
using System.Data.SqlClient;
using System.IO;

using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Data;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class RestoreWithMoveDatabaseCommandHandler : ICommandHandler<RestoreWithMoveDatabaseCommand>
    {
        /// <summary>
        /// 5*60 = 300 seconds. This timeout applies to the restore and to the later rename
        /// statements on the same command.
        /// </summary>
        private const int TimeOutInSeconds = 5*60;
        private readonly ILogger _logger;
        private readonly IDatabaseHelper _databaseHelper;

        public RestoreWithMoveDatabaseCommandHandler(ILogger logger, IDatabaseHelper databaseHelper)
        {
            _logger = logger;
            _databaseHelper = databaseHelper;
        }

        public void Handle(RestoreWithMoveDatabaseCommand cmd)
        {
            // This is read before the try block, so any exception from this call escapes without
            // the logging below.
            var password = SecureConfigManager.GetDecryptedValue("EncryptedBrandOutputPassword");
            try
            {
                if (!File.Exists(cmd.Filename))
                {
                    throw new InvalidOperationException($"Backup file {cmd.Filename} for {cmd.DatabaseName} not found.");
                }
                _databaseHelper.SetSingleUserMode(cmd.DatabaseName);
                using (SqlConnection sqlConnection = new SqlConnection(ConnectionStrings.MasterDbConnectionString))
                {
                    sqlConnection.Open();

                    if (File.Exists(cmd.Filename))
                    {
                        _logger.Log(LogLevel.Info, $"Attempting restore of brand database {cmd.DatabaseName}.");

                        // MOVE maps each logical file in the backup (cmd.From) to a new physical
                        // path (cmd.To). REPLACE overwrites an existing database with that name.
                        string sql = @"RESTORE DATABASE @DatabaseName FROM DISK = @Filename 
                                    WITH MOVE @DataLogicalName TO @DataPhysicalName, 
                                         MOVE @LogLogicalName TO @LogPhysicalName, REPLACE";
                        // The password is added only when the command asks for it and the helper
                        // reports that the backup is protected. If either is false, the restore
                        // runs without a password.
                        bool usePassword = cmd.UsePassword && _databaseHelper.IsBackupPasswordProtected(cmd.Filename);
                        if (usePassword)
                        {
                            sql += ", PASSWORD = @Password";
                        }

						using (SqlCommand sqlCommand = new SqlCommand(sql, sqlConnection))
                        {
                            sqlCommand.CommandTimeout = TimeOutInSeconds;
                            AddParameter(sqlCommand, "@DatabaseName", cmd.DatabaseName);
                            AddParameter(sqlCommand, "@Filename", cmd.Filename);
                            AddParameter(sqlCommand, "@DataLogicalName", cmd.From.DataLogicalName);
                            AddParameter(sqlCommand, "@DataPhysicalName", cmd.To.DataPhysicalName);
                            AddParameter(sqlCommand, "@LogLogicalName", cmd.From.LogLogicalName);
                            AddParameter(sqlCommand, "@LogPhysicalName", cmd.To.LogPhysicalName);
                            if (usePassword)
                            {
                                AddParameter(sqlCommand, "@Password", password ?? string.Empty);
                            }
                            sqlCommand.ExecuteNonQuery();
                            // Clears the restore parameters before the same command object is
                            // reused for the rename statements, which carry their names inline.
                            sqlCommand.Parameters.Clear();

                        // Renames run only where the logical names differ. For example, From
                        // "Brand_Data" and To "Shop_Data" on database "Db1" give ALTER DATABASE
                        // [Db1] MODIFY FILE (NAME=[Brand_Data], NEWNAME=[Shop_Data]).
                        if (cmd.From.DataLogicalName != cmd.To.DataLogicalName)
                        {
                            sqlCommand.CommandText = $@"ALTER DATABASE {QuoteName(cmd.DatabaseName)} MODIFY FILE (NAME={QuoteName(cmd.From.DataLogicalName)}, NEWNAME={QuoteName(cmd.To.DataLogicalName)})";
                            sqlCommand.ExecuteNonQuery();
                        }
                        if (cmd.From.LogLogicalName != cmd.To.LogLogicalName)
                        {
                            sqlCommand.CommandText = $@"ALTER DATABASE {QuoteName(cmd.DatabaseName)} MODIFY FILE (NAME={QuoteName(cmd.From.LogLogicalName)}, NEWNAME={QuoteName(cmd.To.LogLogicalName)})";
                            sqlCommand.ExecuteNonQuery();
                        }
						}
                        SqlConnection.ClearAllPools();
                    }
                }
            }
            catch (SqlException ex)
            {
                _logger.LogError(ex, $"Unable to restore {cmd.DatabaseName}");
                throw;
            }
        }

        /// <summary>
        /// Null values are sent as DBNull.
        /// </summary>
        private static void AddParameter(SqlCommand sqlCommand, string name, string value)
        {
            sqlCommand.Parameters.AddWithValue(name, (object)value ?? DBNull.Value);
        }

        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket, so "a]b" becomes "[a]]b]" and
        /// null becomes "[]". This stops an inline identifier in the ALTER text from ending early.
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }
	}
}
