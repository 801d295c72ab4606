namespace Mix2WinNext.Tests.Common
{
  using System;
  using System.Configuration;
  using System.Data.SqlClient;
  using System.Security.Cryptography;
  using System.Text;
  using JaltaVan.Mix2WinNext.Common;
  using Xunit;

  /// <summary>
  /// Connection strings and secure values come from the program's configuration (appSettings).
  /// </summary>
  public class SettingsTests
  {
    private static readonly Lazy<bool> Configured = new Lazy<bool>(() =>
    {
      // Written once: Mono's ConfigurationManager refreshes a changed appSettings section only once.
      var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
      config.AppSettings.Settings.Remove("SqlServerV18Instance");
      config.AppSettings.Settings.Add("SqlServerV18Instance", @"localhost\TESTV18");
      config.AppSettings.Settings.Remove("EncryptedTestValue");
      config.AppSettings.Settings.Add(
        "EncryptedTestValue",
        Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes("s3cret"), null, DataProtectionScope.LocalMachine)));
      config.Save(ConfigurationSaveMode.Modified);
      ConfigurationManager.RefreshSection("appSettings");
      return true;
    });

    public SettingsTests()
    {
      Assert.True(Configured.Value);
    }

    [Fact]
    public void ConnectionStrings_GiveEachDatabaseOnTheConfiguredInstance()
    {
      var main = new SqlConnectionStringBuilder(ConnectionStrings.MainDbConnectionString);
      Assert.Equal(@"(LocalDb)\.\MIX2WINNXT19", main.DataSource);
      Assert.Equal("Mix2WinNextMain", main.InitialCatalog);
      Assert.Equal("sa", main.UserID);
      Assert.Equal("Mix2WinNextUser", new SqlConnectionStringBuilder(ConnectionStrings.UserDbConnectionString).InitialCatalog);
      Assert.Equal("Mix2WinNextLogs", new SqlConnectionStringBuilder(ConnectionStrings.LogsDbConnectionString).InitialCatalog);
      Assert.Equal("master", new SqlConnectionStringBuilder(ConnectionStrings.MasterDbConnectionString).InitialCatalog);
      Assert.Equal("Brand1", new SqlConnectionStringBuilder(ConnectionStrings.GetConnectionString("Brand1")).InitialCatalog);

      // The V18 catalogs live on the old (default) instance, configured here.
      var v18 = new SqlConnectionStringBuilder(ConnectionStrings.Build(ConnectionStrings.Instance.V18, ConnectionStrings.Catalog.Mix2WinNxt));
      Assert.Equal(@"localhost\TESTV18", v18.DataSource);
      Assert.Equal("Mix2WinNxt", v18.InitialCatalog);
      Assert.Equal(@"localhost\TESTV18", ConnectionStrings.GetInstanceName(ConnectionStrings.Instance.Default));
      Assert.Equal("Mix2WinNextUser", new SqlConnectionStringBuilder(ConnectionStrings.Build(ConnectionStrings.Instance.V19, ConnectionStrings.Catalog.MainDb)).InitialCatalog);
      Assert.Equal(main.DataSource, ConnectionStrings.GetInstanceName(ConnectionStrings.Instance.Application));
    }

    [Fact]
    public void SecureConfigManager_DecryptsAConfiguredValue_AndGivesEmptyForAnAbsentOne()
    {
      Assert.Equal("s3cret", SecureConfigManager.GetDecryptedValue("EncryptedTestValue"));
      Assert.Equal(string.Empty, SecureConfigManager.GetDecryptedValue("EncryptedAbsentValue"));
    }
  }
}
