/*
 * Opens each of the program's four context factories directly, without a container, writes a row
 * and reads it back through a new context. It also checks that a user-database transaction keeps
 * committed rows and drops rolled-back ones. A per-instance GUID tag goes into every row written,
 * so queries find only this instance's rows even when the tables already hold data.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using JaltaVan.Mix2WinNext.DataAccessLayer.Factories;
using JaltaVan.Mix2WinNext.Entities.Logs;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using Xunit;
using BrandLanguage = JaltaVan.Mix2WinNext.Database.Brand.Entities.Language;
using MainLanguage = JaltaVan.Mix2WinNext.Entities.Main.Language;

namespace Mix2WinNext.Tests.SqlServer
{
    /// <summary>
    /// The databases through the program's context factories, on the SQL Server stand-in (EF6 over SQLite) that the
    /// test project's app.config selects.
    /// </summary>
    public class DatabaseTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own tag.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N");

        [Fact]
        public void EachDatabaseKeepsASavedRowForANewContext()
        {
            // The brand language key is set explicitly, so a random id is used; a clash with an
            // existing row would fail the save.
            var id = new Random().Next();
            RoundTrip(new MainContextFactory(), new MainLanguage { IsoCode = this.tag, Name = "Main", Valid = true }, l => l.IsoCode == this.tag);
            RoundTrip(new UserContextFactory(), new Customer { Name = this.tag, Active = true }, c => c.Name == this.tag);
            // Only the brand factory gets a database name, which RoundTrip passes to both of its
            // Create calls.
            RoundTrip(new BrandContextFactory(), new BrandLanguage { LanguageId = id, Name = this.tag }, l => l.LanguageId == id, "Mix2WinNextBrandTest");
            RoundTrip(new LogsContextFactory(), new Log { Logged = DateTime.Now, Severity = "Info", Category = "Test", Message = this.tag }, l => l.Message == this.tag);
        }

        [Fact]
        public void TheUserDatabaseTransactionKeepsOnlyCommittedWork()
        {
            var factory = new UserContextFactory();
            // Saves one customer inside a new transaction, then commits or rolls back, and returns
            // the name used: False or True followed by the tag.
            Func<bool, string> save = commit =>
            {
                var transactionId = factory.BeginTransaction();
                var context = factory.Create(transactionId: transactionId);
                context.Customers.Add(new Customer { Name = commit + this.tag, Active = true });
                context.SaveChanges();
                Assert.True(commit ? factory.CommitTransaction(transactionId) : factory.RollbackTransaction(transactionId));
                return commit + this.tag;
            };
            // The rolled-back save runs first, then the committed one.
            string rolledBack = save(false), committed = save(true);

            using (var context = factory.Create())
            {
                Assert.False(context.Customers.Any(c => c.Name == rolledBack));
                Assert.True(context.Customers.Any(c => c.Name == committed));
            }
        }

        /// <summary>
        /// Writes the row in one context and queries it in a second, so the match must come from
        /// the database rather than from entities the first context tracks. Single fails if an
        /// earlier row matches too.
        /// </summary>
        private static void RoundTrip<TContext, TEntity>(IContextFactory<TContext> factory, TEntity row, Expression<Func<TEntity, bool>> match, string databaseName = null)
            where TContext : DbContext
            where TEntity : class
        {
            using (var context = factory.Create(databaseName))
            {
                context.Set<TEntity>().Add(row);
                context.SaveChanges();
            }

            using (var context = factory.Create(databaseName))
            {
                Assert.Single(context.Set<TEntity>().Where(match));
            }
        }
    }
}
