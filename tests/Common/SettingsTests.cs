/*
 * Checks settings drawn from configuration. Each connection string is parsed with
 * SqlConnectionStringBuilder, so the test compares data source, catalog and user and ignores the
 * order of keys in the text. The secure-value test writes a temporary config file and runs the
 * reads in a separate AppDomain that uses that file. The values come back to the calling domain
 * through domain data.
 */
namespace Mix2WinNext.Tests.Common
{
  using System;
  using System.IO;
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
      // A brand name given to GetConnectionString becomes the catalog.
      Assert.Equal("Brand1", new SqlConnectionStringBuilder(ConnectionStrings.GetConnectionString("Brand1")).InitialCatalog);

      // The V18 catalogs live on the old (default) instance, configured here.
      var v18 = new SqlConnectionStringBuilder(ConnectionStrings.Build(ConnectionStrings.Instance.V18, ConnectionStrings.Catalog.Mix2WinNxt));
      Assert.Equal(@"localhost\TESTV18", v18.DataSource);
      Assert.Equal("Mix2WinNxt", v18.InitialCatalog);
      Assert.Equal(@"localhost\TESTV18", ConnectionStrings.GetInstanceName(ConnectionStrings.Instance.Default));
      // On the V19 instance the MainDb catalog entry builds a string whose catalog is
      // Mix2WinNextUser, not Mix2WinNextMain.
      Assert.Equal("Mix2WinNextUser", new SqlConnectionStringBuilder(ConnectionStrings.Build(ConnectionStrings.Instance.V19, ConnectionStrings.Catalog.MainDb)).InitialCatalog);
      Assert.Equal(main.DataSource, ConnectionStrings.GetInstanceName(ConnectionStrings.Instance.Application));
    }

    [Fact]
    public void SecureConfigManager_DecryptsAConfiguredValue_AndGivesEmptyForAnAbsentOne()
    {
      // The encrypted value is made on this machine (Windows data protection): read in a domain of its own whose
      // configuration holds it, so that the tests' configuration stays as it is.
      var config = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
      // LocalMachine scope lets any account on this machine decrypt, and there is no entropy;
      // Base64 turns the bytes into text for the XML attribute.
      var secret = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes("s3cret"), null, DataProtectionScope.LocalMachine));
      File.WriteAllText(config, $"<configuration><appSettings><add key=\"EncryptedTestValue\" value=\"{secret}\" /></appSettings></configuration>");
      // ConfigurationFile makes the new domain read the temporary file as its configuration, and
      // the shared ApplicationBase lets it load the test assemblies.
      var domain = AppDomain.CreateDomain("settings", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
      try
      {
        // DoCallBack runs the static method inside the other domain; strings set with SetData come
        // back by value through GetData.
        domain.DoCallBack(ReadSecrets);
        Assert.Equal("s3cret", domain.GetData("configured"));
        Assert.Equal(string.Empty, domain.GetData("absent"));
      }
      finally
      {
        // This is in finally, so the domain and the temporary file are removed even when an
        // assertion fails.
        AppDomain.Unload(domain);
        File.Delete(config);
      }
    }

    private static void ReadSecrets()
    {
      AppDomain.CurrentDomain.SetData("configured", SecureConfigManager.GetDecryptedValue("EncryptedTestValue"));
      // A key absent from the configuration is expected to give an empty string, not null or an
      // exception.
      AppDomain.CurrentDomain.SetData("absent", SecureConfigManager.GetDecryptedValue("EncryptedAbsentValue"));
    }
  }
}
