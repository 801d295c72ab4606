namespace JaltaVan.Mix2WinNext.DataAccessLayer.Shared
{
    /// <summary>
    /// The ADO.NET Transient fault handling Source code can be found at:
    /// https://github.com/Azure/reliable-stateless-code-sample/tree/master/TransientFaultHandling
    /// </summary>
    internal enum ResiliencyExecutionStrategyRetryError
    {
        /// <summary>
        /// Only the values matter: an SqlError whose Number equals a member's value is retried, so
        /// adding a member makes that number retryable. The underlying type must stay int, because
        /// Enum.IsDefined rejects an int for any other type.
        /// </summary>
        TransportLevel = -1,

        /// <summary>
        /// SQL Error Code: 0
        /// This error code is retried to handle connection failures. Although connection errors can sometimes indicate a serious error, such as a
        /// nonexistent or offline database, you can retry connections for errors related to network connectivity.
        /// </summary>
        BrokenConnection = 0,

        /// <summary>
        /// SQL Error Code: 19
        /// This error code is specified by SQL Database as a transient error in the topic Azure SQL Database Resource Limits on the MSDN website.
        /// </summary>
        PhysicalConnectionNotUsable = 19,

        // http://blogs.msdn.com/b/brian_swan/archive/2010/06/15/ssma-and-sqlexception-why-mysterious-login-failures-occur.aspx
        ConnectionLoginFailed = 109,

        // http://blogs.msdn.com/b/sql_pfe_blog/archive/2012/10/29/connectivity-error-sql-server-does-not-allow-remote-connections.aspx
        LoginProcess = 233,

        // http://blogs.msdn.com/b/sql_pfe_blog/archive/2013/08/07/connectivity-error-sql-server-is-not-currently-not-accepting-connections.aspx
        ServerRejectedConnection = 4060,

        // http://blogs.msdn.com/b/sql_pfe_blog/archive/2012/08/14/how-to-resolve-error-18456-severity-level-14-state-38-from-login-bpaenoki.aspx
        InitialCatalogUnavailable = 18456
    }
}
