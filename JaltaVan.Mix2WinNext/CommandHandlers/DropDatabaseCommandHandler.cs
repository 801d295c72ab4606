/*
 * Forcibly empties and removes a SQL Server database through a connection to master. Handle first
 * kills every other session attached to the named database and then drops the database if it still
 * exists. Both batches run in that order on the same open connection, because SQL Server will not
 * drop a database that still has active connections. A SqlException from either step is logged
 * with the database name and rethrown, so callers still see the failure.
 */
using System;
using System.Data.SqlClient;

using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class DropDatabaseCommandHandler : ICommandHandler<DropDatabaseCommand>
    {
        private readonly ILogger _logger;

        public DropDatabaseCommandHandler(ILogger logger)
        {
            _logger = logger;
        }

        public void Handle(DropDatabaseCommand cmd)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStrings.MasterDbConnectionString))
                {
                    conn.Open();

                    _logger.Info($"Dropping database {cmd.DatabaseName}");

                    // Builds one Kill statement for each session on the target database, skipping
                    // this connection through @@SPId. Sessions 53 and 61 give "Kill 53;Kill 61;",
                    // which EXEC then runs as one batch.
                    using (SqlCommand sqlCommand = new SqlCommand(@"
                            DECLARE @SQL varchar(max) 
                            SELECT @SQL = COALESCE(@SQL,'') + 'Kill ' + Convert(varchar, SPId) + ';' 
                            FROM MASTER..SysProcesses 
                            WHERE DBId = DB_ID(@DatabaseName) AND SPId <> @@SPId 
                            EXEC(@SQL)", conn))
                    {
                        sqlCommand.Parameters.AddWithValue("@DatabaseName", (object)cmd.DatabaseName ?? DBNull.Value);
                        sqlCommand.ExecuteNonQuery();
                    }

                    // QUOTENAME wraps the name in brackets, so it goes into the DROP text as a
                    // single identifier and not as raw SQL.
                    using (SqlCommand sqlCommand = new SqlCommand(@"IF EXISTS(select * from sys.databases where name=@DatabaseName)
                            BEGIN
                                DECLARE @DropSQL nvarchar(max) = N'DROP DATABASE ' + QUOTENAME(@DatabaseName)
                                EXEC(@DropSQL)
                            END", conn))
                    {
                        sqlCommand.Parameters.AddWithValue("@DatabaseName", (object)cmd.DatabaseName ?? DBNull.Value);
                        sqlCommand.ExecuteNonQuery();
                    }

                }
            }
            catch (SqlException ex)
            {
                _logger.LogError(ex, $"Unable to drop database {cmd.DatabaseName}");
                throw;
            }
        }
    }
}
