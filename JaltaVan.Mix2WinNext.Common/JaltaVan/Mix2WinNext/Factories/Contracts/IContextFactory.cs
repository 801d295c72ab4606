namespace JaltaVan.Mix2WinNext.Factories.Contracts
{
  using System;

  /// <summary>
  /// Creates database contexts.
  /// </summary>
  /// <typeparam name="T">The context type.</typeparam>
  public interface IContextFactory<T>
  {
    /// <summary>
    /// Creates a context on the named database (or the context's own database), or returns the context of a running transaction.
    /// </summary>
    T Create(string databaseName = null, bool enableMigrations = false, Guid? transactionId = null);
  }
}
