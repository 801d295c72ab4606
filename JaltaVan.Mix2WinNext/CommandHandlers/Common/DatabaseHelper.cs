using JaltaVan.Mix2WinNext.Common;
using System.Data;
using System.Data.SqlClient;

namespace JaltaVan.Mix2WinNext.CommandHandlers.Common
{
    /// <summary>
    /// Helper class to manage common database tasks.
    /// </summary>
    public static class DatabaseHelper
    {
        /// <summary>
        /// Database command timeout.
        /// </summary>
        private const int CommandTimeout = 300;

        /// <summary>
        /// Runs specified stored procedure.
        /// </summary>
        /// <param name="storedProcedure">Name of the stored procedure</param>
        /// <param name="parameters">List of parameters</param>
        /// <param name="swallowSqlException">True if exceptions should be ignored, false otherwise.</param>
        public static void RunStoredProcedure(string storedProcedure, SqlParameter[] parameters, bool swallowSqlException)
        {
            // Only SqlException is subject to swallowSqlException; any other exception, such as an
            // invalid connection string or argument, always reaches the caller.
            try
            {
                using (var conn = new SqlConnection(ConnectionStrings.UserDbConnectionString))
                {
                    conn.Open();
                    using (var cmd = new SqlCommand(storedProcedure, conn))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        // CommandTimeout is in seconds, so 300 allows five minutes before the call
                        // fails with a SqlException.
                        cmd.CommandTimeout = CommandTimeout;

                        // A null array runs the procedure with no parameters.
                        if (parameters != null)
                        {
                            // A SqlParameter can belong to only one command's collection at a
                            // time, so the same instances cannot be added to another command.
                            cmd.Parameters.AddRange(parameters);
                        }

                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (SqlException)
            {
                // When swallowing, the failure is silent and the caller cannot tell that the
                // procedure did not complete.
                if (swallowSqlException == false)
                {
                    throw;
                }
            }
        }
    }
}
