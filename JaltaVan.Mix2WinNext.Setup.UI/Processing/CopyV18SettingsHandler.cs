/*
 * Handles the "settings" command by copying settings from the V18 SQL instance into the main
 * database. It registers a linked server for the local MIX2WINNXT instance if one is absent. It
 * then runs the copy script in a transaction with the resiliency strategy suspended, and drops the
 * linked server afterwards. A SqlException is logged and returns false; other exceptions propagate
 * to the caller.
 */
using System;
using System.Data.SqlClient;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.DataAccessLayer.Shared;
using JaltaVan.Mix2WinNext.Setup.UI.Resources;

namespace JaltaVan.Mix2WinNext.Setup.UI.Processing
{
    internal class CopyV18SettingsHandler : Handler
    {
        public CopyV18SettingsHandler(ILogger logger)
            : base(logger)
        {
        }

        protected override bool CanHandle(string command, string parameter)
            => command?.Equals("settings", StringComparison.OrdinalIgnoreCase) ?? false;

        protected override bool HandleInternal(string parameter)
        {
            try
            {
                Logger.Info("Attempting copy of the old settings in the V18 instance.");
                using (var connection = new SqlConnection(ConnectionStrings.MainDbConnectionString))
                {
                    connection.Open();

                    using (var command = connection.CreateCommand())
                    {
                        // The existence check lets the registration run repeatedly without error.
                        command.CommandText = "IF NOT EXISTS(SELECT name FROM sys.servers WHERE name = @ServerName) EXEC sp_addlinkedserver @ServerName";
                        command.Parameters.AddWithValue("@ServerName", ".\\MIX2WINNXT");
                        command.ExecuteNonQuery();
                    }

                    // The suspension lasts only for this block, which covers the whole explicit
                    // transaction.
                    using (new SuspendedResiliencyStrategy())
                    {
                        var transaction = connection.BeginTransaction();

                        try
                        {
                            using (var command = new SqlCommand(SqlScripts.CopySettingsFromV18, connection, transaction))
                            {
                                command.ExecuteNonQuery();
                            }

                            transaction.Commit();
                        }
                        catch
                        {
                            // Rolling back before rethrowing leaves the main database untouched by
                            // the script; the outer catch then logs a SqlException.
                            transaction.Rollback();
                            throw;
                        }
                    }

                    // Reached only when the script succeeds. When it throws, this step is skipped
                    // and the linked server stays registered.
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "IF EXISTS(SELECT name FROM sys.servers WHERE name = @ServerName) EXEC sp_dropserver @ServerName";
                        command.Parameters.AddWithValue("@ServerName", ".\\MIX2WINNXT");
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (SqlException exception)
            {
                Logger.LogError(exception, "An error occured when trying to copy the settings from the v18 installation, settings were not copied.");
                return false;
            }

            return true;
        }
    }
}
