using System;
using System.Data;
using System.Data.SqlClient;

namespace JaltaVan.Mix2WinNext.Services.Interfaces
{
    /// <summary>
    /// Runs ADO.NET commands against one SQL Server connection string.
    /// </summary>
    public interface ISqlDataContext
    {
        /// <summary>
        /// The connection string is optional per call. Null leaves the choice of connection to the
        /// implementation.
        /// </summary>
        void ExecuteNonQuery(SqlCommand command, string connectionString = null);

        void ExecuteReader(SqlCommand command, Action<IDataReader> action, string connectionString = null);

        object ExecuteScalar(SqlCommand command, string connectionString = null);
    }
}
