namespace JaltaVan.Mix2WinNext.Factories.Contracts
{
  using System;

  /// <summary>
  /// A context factory that keeps database transactions by id.
  /// </summary>
  public interface ISupportTransaction
  {
    /// <summary>
    /// The returned id names the transaction for Commit/Rollback and for Create's transactionId.
    /// </summary>
    Guid BeginTransaction();

    bool CommitTransaction(Guid transactionId);

    bool RollbackTransaction(Guid transactionId);
  }
}
