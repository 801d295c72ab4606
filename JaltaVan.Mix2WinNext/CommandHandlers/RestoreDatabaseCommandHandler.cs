/*
 * Restores a database from a backup file on disk and overwrites any existing database with that
 * name. Handle first resolves the file path, and if the file is missing it logs an error and stops
 * quietly. Otherwise it puts the database into single-user mode through the helper and runs
 * RESTORE over a master connection. The decrypted brand password is added only when the helper
 * reports that the backup is protected. Connection pools are cleared afterwards, and SqlExceptions
 * are logged and rethrown.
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
    public class RestoreDatabaseCommandHandler : ICommandHandler<RestoreDatabaseCommand>
    {
        private readonly ILogger _logger;
        private readonly IDatabaseHelper _databaseHelper;

        public RestoreDatabaseCommandHandler(ILogger logger, IDatabaseHelper databaseHelper)
        {
            _logger = logger;
            _databaseHelper = databaseHelper;
        }

        public void Handle(RestoreDatabaseCommand command)
        {
            try
            {
                // When no file name is given, the backup is looked up in the temp folder by
                // database name: DatabaseName "Brand1" gives "<TempFilesFolder>\Brand1.bak".
                string filename = string.IsNullOrEmpty(command.Filename)
                    ? $@"{AppSettings.TempFilesFolder}\{command.DatabaseName}.bak"
                    : command.Filename;

                if (!System.IO.File.Exists(filename))
                {
                    _logger.LogError($"Unable to restore database {command.DatabaseName}: backup file {filename} not found.");
                    // A missing file returns without throwing, so the caller gets no signal beyond
                    // the log entry.
                    return;
                }

                _databaseHelper.SetSingleUserMode(command.DatabaseName);

                using (SqlConnection conn = new SqlConnection(ConnectionStrings.MasterDbConnectionString))
                {
                    conn.Open();

                    if (System.IO.File.Exists(filename))
                    {
                        _logger.Log(LogLevel.Info, $"Attempting restore of brand database {command.DatabaseName}.");

                        // WITH REPLACE lets the restore overwrite an existing database that has
                        // the same name.
                        string sqlWithoutPassword = "RESTORE DATABASE @DatabaseName FROM DISK = @Filename WITH REPLACE";
                        if (_databaseHelper.IsBackupPasswordProtected(filename))
                        {                            
                            // If the decrypted password is null, it is sent as an empty string.
                            string password = SecureConfigManager.GetDecryptedValue("EncryptedBrandOutputPassword");
                            string sqlWithPassword = $"{sqlWithoutPassword}, PASSWORD = @Password";

                            using (SqlCommand sqlCommand = new SqlCommand(sqlWithPassword, conn))
                            {
                                sqlCommand.Parameters.AddWithValue("@DatabaseName", (object)command.DatabaseName ?? DBNull.Value);
                                sqlCommand.Parameters.AddWithValue("@Filename", filename);
                                sqlCommand.Parameters.AddWithValue("@Password", password ?? string.Empty);
                                sqlCommand.ExecuteNonQuery();
                            }
                        }
                        else
                        {
                            using (SqlCommand sqlCommand = new SqlCommand(sqlWithoutPassword, conn))
                            {
                                sqlCommand.Parameters.AddWithValue("@DatabaseName", (object)command.DatabaseName ?? DBNull.Value);
                                sqlCommand.Parameters.AddWithValue("@Filename", filename);
                                sqlCommand.ExecuteNonQuery();
                            }
                        }                        
                    }
                    // Empties all pooled connections, so later connections are opened fresh and
                    // not reused from before the restore.
                    SqlConnection.ClearAllPools();
                }
            }
            catch (SqlException ex)
            {
                _logger.LogError(ex, $"Unable to restore database {command.DatabaseName}");
                throw;
            }
        }
    }
}
