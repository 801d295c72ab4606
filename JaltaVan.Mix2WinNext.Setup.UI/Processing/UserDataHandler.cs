/*
 * Handles the "userdata" command by importing the V18 user database through the conversion
 * service. It checks the import by counting Deliveries rows in V18 before and in V19 after.
 * Success requires both counts to be readable and equal. Any exception from the import or from
 * opening a connection is logged and becomes false.
 */
using System;
using System.Data.SqlClient;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Setup.UI.Processing
{
    internal class UserDataHandler : Handler
    {
        private readonly IConvertUserDatabaseService _userDatabaseService;

        public UserDataHandler(ILogger logger, IConvertUserDatabaseService userDatabaseService)
            : base(logger)
        {
            _userDatabaseService = userDatabaseService;
        }

        protected override bool CanHandle(string command, string parameter)
            => command?.Equals("userdata", StringComparison.OrdinalIgnoreCase) ?? false;

        protected override bool HandleInternal(string parameter)
        {
            try
            {
                var v18Deliveries = GetNumberOfDeliveries(ConnectionStrings.Instance.V18);

                _userDatabaseService.ImportV18UserData();

                var v19Deliveries = GetNumberOfDeliveries(ConnectionStrings.Instance.V19);
                // -1 marks a count that could not be read, so a mismatch is logged only when both
                // counts are valid.
                if (v19Deliveries > -1 && v18Deliveries > -1 && v19Deliveries != v18Deliveries)
                {
                    Logger.Info($"Number of deliveries is different: V18:{v18Deliveries} vs V19:{v19Deliveries}).");
                }

                // Example: V18 120 and V19 120 gives true. Counts of -1 on both sides give false
                // even though they are equal.
                return v18Deliveries == v19Deliveries && v18Deliveries > -1;
            }
            catch (Exception exception)
            {
                // Logs the stack trace of the caught exception and, below, only the message of its
                // inner exception.
                Logger.Info("Seems something went wrong while importing userdata: " + exception.StackTrace);
                if (exception.InnerException != null)
                {
                    Logger.Info("InnerException: " + exception.InnerException.Message);
                }

                return false;
            }
        }

        /// <summary>
        /// Opens its own connection to the main catalog of the given instance. A SqlException from
        /// the query is logged and leaves -1, while a failure in Open is not caught here.
        /// </summary>
        private int GetNumberOfDeliveries(ConnectionStrings.Instance instance = ConnectionStrings.Instance.V19)
        {
            var returnValue = -1;

            using (var connection = new SqlConnection(ConnectionStrings.Build(instance, ConnectionStrings.Catalog.MainDb)))
            {
                connection.Open();
                var query = "SELECT COUNT(*) FROM Deliveries";
                using (SqlCommand command = new SqlCommand(query, connection))
                {
                    try
                    {
                        int.TryParse(command.ExecuteScalar().ToString(), out returnValue);
                    }
                    catch (SqlException sqlException)
                    {
                        Logger.Info("Something went wrong while running a query: " + sqlException.Message);
                    }
                }
            }

            Logger.Info(returnValue == -1 ? $"Could not get the number of {instance} deliveries." : $"Found {returnValue} {instance} deliveries (among other user data).");

            return returnValue;
        }
    }
}
