/*
 * Declares SQL Server administration of the application databases: dropping, detaching, attaching,
 * backing up and restoring them, and managing logins. Several members take an optional connection
 * string that defaults to null.
 */
namespace JaltaVan.Mix2WinNext.Common.Data
{
  using System.Collections.Generic;

  /// <summary>
  /// SQL Server administration of the application databases.
  /// </summary>
  public interface IDatabaseHelper
  {
    void DropDatabase(string databaseName, string connectionString = null);

    void SetSingleUserMode(string databaseName, string connectionString = null);

    void SetDbConfigurationOption(string connectionString, string optionName, string value);

    void BackupDatabase(string databaseName, string destinationFolder, bool addTimeStamp = false);

    void ResetDefaultLogin();

    void RemoveLogin(string username);

    bool DoesDatabaseExists(string databaseName, string connectionString = null);

    void RestoreDatabase(string databaseName, string databasePath);

    IReadOnlyList<DatabaseDefinition> GetDatabaseDefinitions(string connectionString = null);

    void DetachDatabase(string databaseName, string connectionString = null);

    /// <summary>
    /// GetDatabaseDefinitions returns the same type this method takes, so a database listed before
    /// detaching can be attached again from its recorded file locations.
    /// </summary>
    void AttachDatabase(DatabaseDefinition databaseDefinition, string connectionString = null);

    bool IsBackupPasswordProtected(string path);

    void RepairDatabases();
  }
}
