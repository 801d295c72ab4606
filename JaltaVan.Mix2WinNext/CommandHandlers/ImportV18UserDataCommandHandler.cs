/*
 * Converts V18 user data to V19 by running three stored procedures against the user database. The
 * base CommandHandler supplies the UserDbContext to HandleInternal. HandleInternal opens a
 * LinkedServer for the requested instance and runs the procedures inside its scope in a fixed
 * order: repair missing colorant data, copy the V18 data across, then repair the RGB values of
 * delivered colorants. The first two procedures receive the instance name and the source database
 * name, and the last takes no parameters. SQL and NotSupported failures are logged and rethrown,
 * and any other exception passes through unlogged.
 */
using System;
using System.Data.SqlClient;

using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.CommandHandlers.Common;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using System.Diagnostics.CodeAnalysis;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
	public class ImportV18UserDataCommandHandler : CommandHandler<UserDbContext, ImportV18UserDataCommand>
    {
        private readonly ILogger _logger;
        private const string M2WCopyV18DataToV19StoredProcedure = "M2WCopyV18DataToV19";
        private const string FixMissingColorantDataStoredProcedure = "spFixMissingV18ColorantData";
        private const string FixMissingRGBStoredProcedure = "spFixMissingRGBDeliveredColorants";

        public ImportV18UserDataCommandHandler(ILogger logger, IContextFactory<UserDbContext> userDbContext)
            : base(userDbContext)
        {
            _logger = logger;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected override void HandleInternal(ImportV18UserDataCommand command, UserDbContext context)
        {
            try
			{				
                // The linked server is disposed only after all three procedures have finished. An
                // exception in any step skips the steps after it.
                using (var linkedServer = new LinkedServer(context, command.Instance))
                {
                    FixMissingV18ColorantData(command.Instance, command.DatabaseName);
                    CopyV18DataToV19(command.Instance, command.DatabaseName);
					FixMissingRGBDeliveredColorants();
				}
            }
            catch (Exception innerException) when (innerException is SqlException || innerException is NotSupportedException)
			{
                _logger.LogError(innerException, "Something went wrong trying to convert V18 user data.");
				throw;
            }
        }

        private void CopyV18DataToV19(ConnectionStrings.Instance instance, string databaseName)
        {
            DatabaseHelper.RunStoredProcedure(M2WCopyV18DataToV19StoredProcedure, CreateSqlParameters(instance, databaseName), false);
        }

        private void FixMissingV18ColorantData(ConnectionStrings.Instance instance, string databaseName)
        {
            DatabaseHelper.RunStoredProcedure(FixMissingColorantDataStoredProcedure, CreateSqlParameters(instance, databaseName), true);
        }

        private void FixMissingRGBDeliveredColorants()
        {
            DatabaseHelper.RunStoredProcedure(FixMissingRGBStoredProcedure, null, true);
        }

        /// <summary>
        /// Builds a new pair of parameters on every call, so no two procedure calls share
        /// SqlParameter objects. The instance enum is turned into its name through
        /// ConnectionStrings.GetInstanceName.
        /// </summary>
        private static SqlParameter[] CreateSqlParameters(ConnectionStrings.Instance instance, string databaseName)
        {
            return new[] { new SqlParameter("@Instance", ConnectionStrings.GetInstanceName(instance)),
                           new SqlParameter("@Database", databaseName) };
        }
	}
}
