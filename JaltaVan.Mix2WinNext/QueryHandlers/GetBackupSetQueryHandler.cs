/*
 * Reads the file list of a SQL Server backup file through the master database and returns the
 * logical and physical names of its data and log files. A RESTORE FILELISTONLY command is run,
 * with a password clause added only when the query requests it and the database helper finds the
 * backup protected. Null comes back when the file is missing, when the backup lists no files, or
 * when any step throws, and in that last case the error is logged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;

using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.Data;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Models.Shared.Database;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Handler that will give the logical and physical names of a backup file. This is needed by the restore function.
    /// </summary>
    public class GetBackupSetQueryHandler : IQueryHandler<GetBackupSetQuery, DatabaseNames>
    {
        /// <summary>
        /// The logger
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// The database helper
        /// </summary>
        private readonly IDatabaseHelper _databaseHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="GetBackupSetQueryHandler" /> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="databaseHelper">The database helper.</param>
        public GetBackupSetQueryHandler(ILogger logger, IDatabaseHelper databaseHelper)
        {
            _logger = logger;
            _databaseHelper = databaseHelper;
        }

        /// <summary>
        /// Handle the GetBackupSetQuery.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>A <see cref="DatabaseNames"/> instance.</returns>
        public DatabaseNames Handle(GetBackupSetQuery query)
        {
            // Check if backup exists
            if (!File.Exists(query.DatabaseBackupFile))
            {
                // A missing backup is not logged, so the caller sees the same null as for a failed
                // read.
                return null;
            }

            try
            {
                // Build restore environment
                string password = SecureConfigManager.GetDecryptedValue("EncryptedBrandOutputPassword");
                // The using block disposes the connection on every return path, including the
                // returns inside it.
                using (SqlConnection databaseConnection = new SqlConnection(ConnectionStrings.MasterDbConnectionString))
                {
                    SqlCommand databaseCommand = new SqlCommand()
                    {
                        Connection = databaseConnection,
                        CommandType = CommandType.Text,
                        CommandText = "RESTORE FILELISTONLY FROM DISK = @backupFile"
                    };
                    databaseCommand.Parameters.AddWithValue("@backupFile", query.DatabaseBackupFile);
                    // If UsePassword is false, or the helper reports no protection, the command
                    // runs without a password clause.
                    if (query.UsePassword && _databaseHelper.IsBackupPasswordProtected(query.DatabaseBackupFile))
                    {
                        databaseCommand.CommandText = databaseCommand.CommandText + " WITH PASSWORD = @password";
                        // A null password value is replaced by an empty string before it is sent.
                        databaseCommand.Parameters.AddWithValue("@password", password ?? string.Empty);
                    }

                    databaseCommand.Connection.Open();
                    SqlDataReader result = databaseCommand.ExecuteReader();
                    DatabaseNames detail = new DatabaseNames();
                    // When HasRows is false, meaning the backup lists no files, control reaches
                    // the null return below.
                    if (result.HasRows)
                    {
                        while (result.Read())
                        {
                            var type = result.GetString(result.GetOrdinal("Type"));
                            // RESTORE FILELISTONLY gives one row per file, where Type D is a data
                            // file and L is a log file, and other types are skipped. With two data
                            // files, the second row overwrites the names taken from the first.
                            switch (type)
                            {
                                case "D":
                                    {
                                        detail.DataLogicalName = result.GetString(result.GetOrdinal("LogicalName"));
                                        detail.DataPhysicalName = result.GetString(result.GetOrdinal("PhysicalName"));
                                        break;
                                    }

                                case "L":
                                    {
                                        detail.LogLogicalName = result.GetString(result.GetOrdinal("LogicalName"));
                                        detail.LogPhysicalName = result.GetString(result.GetOrdinal("PhysicalName"));
                                        break;
                                    }
                            }
                        }

                        // If no D or L row was seen, the matching names stay unset.
                        return detail;
                    }

                    return null;
                }
            }
#pragma warning disable CC0004 // Catch block cannot be empty
            catch (Exception ex)
#pragma warning restore CC0004 // Catch block cannot be empty
            {
                // The exception is swallowed after logging, and control falls through to return
                // null.
                _logger.LogError(ex, "Unable to get backup file set from " + query.DatabaseBackupFile);
            }

            return null;
        }
    }
}
