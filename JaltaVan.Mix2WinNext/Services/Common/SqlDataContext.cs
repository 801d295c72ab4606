/*
 * Runs SqlCommands against SQL Server, opening a new connection for each call. It uses the
 * per-call connection string, or the constructor's when that is null. Each method disposes the
 * command it receives. Non-query calls retry on SQL errors whose numbers are defined in
 * SqlDataContextRetryError, waiting between attempts. Reader and scalar calls never retry.
 * Failures of the filtered exception types are logged with the command text and rethrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Common
{
    [ExcludeFromCodeCoverage]
    public class SqlDataContext : ISqlDataContext
    {
        /// <summary>
        /// Milliseconds slept before each retry.
        /// </summary>
        private const int RetryInterval = 5000;
        /// <summary>
        /// Counts retries after the first attempt, so a non-query runs at most six times.
        /// </summary>
        private const int MaxNrOfRetries = 5;
        /// <summary>
        /// Applied to reader and non-query commands, replacing any timeout the caller set;
        /// ExecuteScalar keeps the caller's timeout.
        /// </summary>
        private const int CommandTimeOut = 60;
        private readonly ILogger _logger;
        private readonly string _connectionString;

        #region Constructor(s)
        /// <summary>
        /// Initializes a new instance of the <see cref="SqlDataContext"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="logger">The logger.</param>
        public SqlDataContext(string connectionString, ILogger logger)
        {
            _logger = logger;
            _connectionString = connectionString;
        }

        /// <summary>
        /// The SqlDataContext factory.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <returns>A new <see cref="SqlDataContext"/> instance.</returns>
        public delegate ISqlDataContext Factory(string connectionString);
        #endregion

        public void ExecuteNonQuery(SqlCommand command, string connectionString = null)
        {
            ExecuteNonQuery(command, MaxNrOfRetries, connectionString);
        }

        public void ExecuteReader(SqlCommand command, Action<IDataReader> action, string connectionString = null)
        {
            connectionString = connectionString ?? _connectionString;
            // This validation sits outside the try, so a null or empty connection string throws
            // without writing the error log entry.
            StringUtils.ThrowArgumentNullIfNullOrArgumentIfEmpty(connectionString, "connectionString");
            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();
                    using (command)
                    {
                        command.Connection = conn;
                        command.CommandTimeout = CommandTimeOut;
                        using (var reader = command.ExecuteReader())
                        {
                            // The action runs once per row and is never called when there are no
                            // rows.
                            if (reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    action(reader);
                                }
                            }

                            reader.Close();
                        }
                    }

                    conn.Close();
                }
            }
            catch (Exception e) when (e is InvalidOperationException || e is SqlException || e is ArgumentNullException || e is ArgumentException)
            {
                // Only the filtered exception types are logged here; others, including other
                // exception types thrown by the action, propagate unlogged.
                _logger.LogError(e, "Exception occurred while Executing Reader: " + command.CommandText);
                throw;
            }
        }

        public object ExecuteScalar(SqlCommand command, string connectionString = null)
        {
            connectionString = connectionString ?? _connectionString;
            StringUtils.ThrowArgumentNullIfNullOrArgumentIfEmpty(connectionString, "connectionString");
            object obj;
            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();
                    using (command)
                    {
                        command.Connection = conn;
                        // Returns the first column of the first row, or null when the result set
                        // is empty.
                        obj = command.ExecuteScalar();
                    }

                    conn.Close();
                }
            }
            catch (Exception e) when (e is InvalidOperationException || e is SqlException || e is ArgumentNullException || e is ArgumentException)
            {
                _logger.LogError(e, "Exception occurred while Executing Scalar: " + command.CommandText);
                throw;
            }

            return obj;
        }

        /// <summary>
        /// Retries by recursion: retriesLeft counts down from MaxNrOfRetries, and each recursion
        /// runs the same command and connection string on a fresh connection.
        /// </summary>
        private void ExecuteNonQuery(SqlCommand command, int retriesLeft, string connectionString = null)
        {
            connectionString = connectionString ?? _connectionString;
            StringUtils.ThrowArgumentNullIfNullOrArgumentIfEmpty(connectionString, "connectionString");
            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();
                    using (command)
                    {
                        command.Connection = conn;

                        command.CommandTimeout = CommandTimeOut;

                        command.ExecuteNonQuery();
                    }

                    conn.Close();
                }
            }
            catch (SqlException e)
            {
                // Retries only while attempts remain and at least one error in the collection has
                // a number defined in SqlDataContextRetryError. Otherwise every error number is
                // logged and the exception is rethrown.
                if (retriesLeft > 0 &&
                    e.Errors.OfType<SqlError>().Any(x => Enum.IsDefined(typeof(SqlDataContextRetryError), x.Number)))
                {
                    retriesLeft--;
                    // Adds the @dbName value to the retry log when the command has that parameter,
                    // as several DatabaseHelper commands do.
                    var dbname = command.Parameters.Contains("@dbName") ? command.Parameters["@dbName"].Value : null;
                    var errorNumber = e.Number;
                    // Starting at 5, the first retry decrements to 4 and reports attempt 1. The
                    // fifth retry reaches 0 and reports attempt 5, and a further retryable failure
                    // is then rethrown.
                    var attempt = MaxNrOfRetries - retriesLeft;
                    Thread.Sleep(RetryInterval);
                    _logger.Log(LogLevel.Warn, $"Retry Executing NonQuery ({dbname}, error {errorNumber}, attempt {attempt}): {command.CommandText}");
                    ExecuteNonQuery(command, retriesLeft, connectionString);
                    // Returning here keeps a successful retry from falling through to the rethrow
                    // below.
                    return;
                }

                var numbers = string.Join(", ", e.Errors.OfType<SqlError>().Select(x => x.Number).ToArray());
                _logger.LogError(e, "Exception occurred while Executing NonQuery (error code(s): " + numbers + "): " + command.CommandText);
                throw;
            }
            catch (Exception e) when (e is InvalidOperationException || (e is ArgumentNullException || (e is ArgumentException)))
            {
                _logger.LogError(e, "Exception occurred while Executing NonQuery: " + command.CommandText);
                throw;
            }
        }
    }
}
