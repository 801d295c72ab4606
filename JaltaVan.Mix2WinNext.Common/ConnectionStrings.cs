namespace JaltaVan.Mix2WinNext.Common
{
  using System.Configuration;
  using System.Data.SqlClient;

  /// <summary>
  /// The SQL Server connection strings of the application databases, built from the application configuration.
  /// </summary>
  public static class ConnectionStrings
  {
    #region Enums

    /// <summary>
    /// The SQL Server instances.
    /// </summary>
    public enum Instance
    {
      /// <summary>The default (V18) instance.</summary>
      Default,

      /// <summary>The application's (V19) instance.</summary>
      Application,

      /// <summary>The Mix2Win Next V18 instance.</summary>
      V18,

      /// <summary>The Mix2Win Next V19 instance.</summary>
      V19
    }

    /// <summary>
    /// The catalogs (databases) reached through <see cref="Build"/>.
    /// </summary>
    public enum Catalog
    {
      /// <summary>The V18 main database "Mix2WinNxt" (brand configuration).</summary>
      Mix2WinNxt,

      /// <summary>The database that holds the deliveries: the user database (same name in V18 and V19).</summary>
      MainDb
    }

    #endregion

    #region Properties

    /// <summary>Gets the connection string of the master database.</summary>
    public static string MasterDbConnectionString => GetConnectionString("master");

    /// <summary>Gets the connection string of the main database.</summary>
    public static string MainDbConnectionString => GetConnectionString(Read("MainDatabase", "Mix2WinNextMain"));

    /// <summary>Gets the connection string of the user database.</summary>
    public static string UserDbConnectionString => GetConnectionString(UserDatabaseName);

    /// <summary>Gets the connection string of the logs database.</summary>
    public static string LogsDbConnectionString => GetConnectionString(Read("LogsDatabase", "Mix2WinNextLogs"));

    /// <summary>
    /// This is also the database name of Catalog.MainDb, so changing the setting moves both paths.
    /// </summary>
    private static string UserDatabaseName => Read("UserDatabase", "Mix2WinNextUser");

    #endregion

    #region Methods

    /// <summary>
    /// Gets the connection string of a database on the application's instance.
    /// </summary>
    /// <param name="databaseName">Name of the database.</param>
    public static string GetConnectionString(string databaseName)
    {
      // Always the Application instance, whatever database is named.
      return Build(GetInstanceName(Instance.Application), databaseName);
    }

    /// <summary>
    /// Builds the connection string of a catalog on an instance.
    /// </summary>
    public static string Build(Instance instance, Catalog catalog)
    {
      // Only MainDb is mapped to a configured name. Other catalogs use the enum member's name as
      // the database name, so renaming a member changes the database reached.
      return Build(GetInstanceName(instance), catalog == Catalog.MainDb ? UserDatabaseName : catalog.ToString());
    }

    /// <summary>
    /// Gets the SQL Server name (server\instance) of an instance.
    /// </summary>
    public static string GetInstanceName(Instance instance)
    {
      // Default and V18 read the V18 setting; Application, V19 and any other value read
      // SqlServerInstance.
      return instance == Instance.Default || instance == Instance.V18
        ? Read("SqlServerV18Instance", @"localhost\MIX2WINNXT19")
        : Read("SqlServerInstance", @"(LocalDb)\.\MIX2WINNXT19");
    }

    private static string Build(string dataSource, string databaseName)
    {
      // Uses an SQL login with the decrypted password. PersistSecurityInfo keeps the password in
      // the connection's string after it opens, and MultipleActiveResultSets lets several readers
      // stay open on one connection.
      return new SqlConnectionStringBuilder
      {
        DataSource = dataSource,
        InitialCatalog = databaseName,
        IntegratedSecurity = false,
        UserID = Read("SqlServerUser", "sa"),
        Password = SecureConfigManager.GetDecryptedValue("EncryptedMix2WinDbPassword"),
        PersistSecurityInfo = true,
        MultipleActiveResultSets = true
      }.ToString();
    }

    private static string Read(string key, string defaultValue)
    {
      // Only a missing key takes the default; an empty value is used as it is.
      return ConfigurationManager.AppSettings[key] ?? defaultValue;
    }

    #endregion
  }
}
