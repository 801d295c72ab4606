// Stands in for SQL Server's database creation (the database controller's scripts): creates, on a context's first
// use, the tables of its model that its SQLite file does not have yet.
namespace Stubs.SqlServer
{
    using System.Data.Entity;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Infrastructure;
    using System.Linq;

    /// <summary>
    /// Creates the missing tables of a context's store model.
    /// </summary>
    /// <typeparam name="TContext">The type of the context.</typeparam>
    public class SqliteTablesInitializer<TContext> : IDatabaseInitializer<TContext>
        where TContext : DbContext
    {
        /// <inheritdoc />
        public void InitializeDatabase(TContext context)
        {
            var workspace = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace;
            foreach (var set in workspace.GetItems<EntityContainer>(DataSpace.SSpace).SelectMany(c => c.BaseEntitySets.OfType<EntitySet>()))
            {
                var keys = set.ElementType.KeyMembers.Cast<EdmProperty>().ToList();
                var rowId = keys.Count == 1 && keys[0].IsStoreGeneratedIdentity;
                var columns = set.ElementType.Properties.Select(p => $"[{p.Name}] " + (rowId && p == keys[0] ? "INTEGER PRIMARY KEY" : p.TypeName + (p.Nullable ? string.Empty : " NOT NULL")));
                var key = rowId ? string.Empty : $", PRIMARY KEY ({string.Join(", ", keys.Select(k => $"[{k.Name}]"))})";
                context.Database.ExecuteSqlCommand(
                    TransactionalBehavior.DoNotEnsureTransaction,
                    $"CREATE TABLE IF NOT EXISTS [{set.Table ?? set.Name}] ({string.Join(", ", columns)}{key})");
            }
        }
    }
}
