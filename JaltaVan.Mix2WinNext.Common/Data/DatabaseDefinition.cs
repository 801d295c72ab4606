/*
 * Holds a database name with the locations of its primary data file and transaction log file, the
 * form in which IDatabaseHelper lists databases and takes one to attach.
 */
namespace JaltaVan.Mix2WinNext.Common.Data
{
  /// <summary>
  /// A database and its files.
  /// </summary>
  public class DatabaseDefinition
  {
    public DatabaseDefinition(string databaseName, string primaryDataFileLocation, string transactionLogFileLocation)
    {
      this.DatabaseName = databaseName;
      this.PrimaryDataFileLocation = primaryDataFileLocation;
      this.TransactionLogFileLocation = transactionLogFileLocation;
    }

    public string DatabaseName { get; }

    public string PrimaryDataFileLocation { get; }

    public string TransactionLogFileLocation { get; }
  }
}
