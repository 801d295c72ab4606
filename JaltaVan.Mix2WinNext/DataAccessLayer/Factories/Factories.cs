/*
 * Creates Entity Framework contexts for four databases, and for the user database also keeps named
 * transactions that span several calls. The brand factory picks its connection by database name,
 * while the main and logs factories ignore every argument and return a new context each time. For
 * the user database, BeginTransaction opens a context with a transaction and stores both under a
 * new Guid. Create called with that Guid returns the stored context, and CommitTransaction or
 * RollbackTransaction finishes the work, disposes both and removes the entry.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.DataAccessLayer.LogsDb;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.Factories
{
    public class BrandContextFactory : IContextFactory<BrandDbContext>
    {
        /// <summary>
        /// transactionId is ignored here, so brand contexts never join a transaction kept by this
        /// factory.
        /// </summary>
        public BrandDbContext Create(string databaseName = null, bool enableMigrations = false, Guid? transactionId = null)
        {
            return new BrandDbContext(ConnectionStrings.GetConnectionString(databaseName), enableMigrations);
        }
    }

    public class MainContextFactory : IContextFactory<MainDbContext>
    {
        public MainDbContext Create(string databaseName = null, bool enableMigrations = false, Guid? transactionId = null)
        {
            return new MainDbContext();
        }
    }

    public class LogsContextFactory : IContextFactory<LogsDbContext>
    {
        public LogsDbContext Create(string databaseName = null, bool enableMigrations = false, Guid? transactionId = null)
        {
            return new LogsDbContext();
        }
    }

    public class UserContextFactory : IContextFactory<UserDbContext>, ISupportTransaction
    {
        // Transaction ID, UserDbContext with DB transaction
        private IDictionary<Guid, Tuple<UserDbContext, DbContextTransaction>> transactions = new Dictionary<Guid, Tuple<UserDbContext, DbContextTransaction>>();

        public UserDbContext Create(string databaseName = null, bool enableMigrations = false, Guid? transactionId = null)
        {
            // A Guid not in the map makes the indexer throw KeyNotFoundException. The context
            // returned is shared with the transaction and disposed by the factory.
            if (transactionId != null)
            {
                // Return UserDbContext instance with transaction
                return this.transactions[transactionId.Value].Item1;
            }

            // Return Normal UserDbContext instance
            return new UserDbContext();
        }

        public Guid BeginTransaction()
        {
            var transactionId = Guid.NewGuid();
            // Called without an id, so a fresh context is made rather than a stored one.
            var context = this.Create();
            var dbContextTransaction = context.Database.BeginTransaction();
            this.transactions.Add(transactionId, new Tuple<UserDbContext, DbContextTransaction>(context, dbContextTransaction));

            return transactionId;
        }

        public bool CommitTransaction(Guid transactionId)
        {
            // An unknown or already finished Guid returns false without touching any context.
            if (this.transactions.ContainsKey(transactionId))
            {
                var result = this.transactions[transactionId];
                result.Item2.Commit();
                this.Dispose(result);
                this.transactions.Remove(transactionId);
                return true;
            }

            return false;
        }

        public bool RollbackTransaction(Guid transactionId)
        {
            if (this.transactions.ContainsKey(transactionId))
            {
                var result = this.transactions[transactionId];
                result.Item2.Rollback();
                this.Dispose(result);
                this.transactions.Remove(transactionId);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The transaction is disposed before the context that owns its connection.
        /// </summary>
        private void Dispose(Tuple<UserDbContext, DbContextTransaction> item)
        {
            item.Item2.Dispose();
            item.Item1.Dispose();
        }
    }
}
