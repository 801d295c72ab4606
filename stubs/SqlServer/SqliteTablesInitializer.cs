// Stands in for SQL Server's database creation (the database controller's scripts): creates, on a context's first
// use, the tables of its model that its SQLite file does not have yet and the views of its schema scripts; a new file
// then gets the default rows of the context's DbUp scripts *Defaults.sql (what the upgrade gives a new SQL Server database).
namespace Stubs.SqlServer
{
    using System.Data.Entity;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Infrastructure;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;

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
            // The context's embedded DbUp scripts, and the views they make (EXEC(N'create view [dbo].[name] as select ...')), in place of tables.
            var assembly = typeof(TContext).Assembly;
            var scripts = assembly.GetManifestResourceNames().Where(n => n.EndsWith(".sql"))
                .ToDictionary(n => n, n => new StreamReader(assembly.GetManifestResourceStream(n)).ReadToEnd());
            var views = scripts.Values
                .SelectMany(script => Regex.Matches(script, @"create view \[dbo\]\.\[(\w+)\] as\s+(.*?)'\);", RegexOptions.Singleline).Cast<Match>())
                .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value.Replace("[dbo].", string.Empty));
            var workspace = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace;
            var isNew = context.Database.SqlQuery<long>("SELECT COUNT(*) FROM sqlite_master").Single() == 0;
            foreach (var set in workspace.GetItems<EntityContainer>(DataSpace.SSpace).SelectMany(c => c.BaseEntitySets.OfType<EntitySet>()).Where(s => !views.ContainsKey(s.Table ?? s.Name)))
            {
                var keys = set.ElementType.KeyMembers.Cast<EdmProperty>().ToList();
                var rowId = keys.Count == 1 && keys[0].IsStoreGeneratedIdentity;
                var table = set.Table ?? set.Name;
                var identities = set.ElementType.Properties.Where(p => p.IsStoreGeneratedIdentity && !keys.Contains(p)).ToList();
                var columns = set.ElementType.Properties.Select(p => $"[{p.Name}] " + (rowId && p == keys[0] ? "INTEGER PRIMARY KEY" : p.TypeName + (p.Nullable || identities.Contains(p) ? string.Empty : " NOT NULL")));
                var key = rowId ? string.Empty : $", PRIMARY KEY ({string.Join(", ", keys.Select(k => $"[{k.Name}]"))})";
                context.Database.ExecuteSqlCommand(
                    TransactionalBehavior.DoNotEnsureTransaction,
                    $"CREATE TABLE IF NOT EXISTS [{table}] ({string.Join(", ", columns)}{key})");

                // An identity column that is not the key (SQLite numbers only the row id): the next number on insert.
                foreach (var identity in identities)
                {
                    context.Database.ExecuteSqlCommand(
                        TransactionalBehavior.DoNotEnsureTransaction,
                        $"CREATE TRIGGER IF NOT EXISTS [{table}_{identity.Name}] AFTER INSERT ON [{table}] WHEN NEW.[{identity.Name}] IS NULL " +
                        $"BEGIN UPDATE [{table}] SET [{identity.Name}] = (SELECT IFNULL(MAX([{identity.Name}]), 0) + 1 FROM [{table}]) WHERE rowid = NEW.rowid; END");
                }
            }

            foreach (var view in views)
            {
                context.Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, $"CREATE VIEW IF NOT EXISTS [{view.Key}] AS {view.Value}");
            }

            // A new database: the default rows (the DbUp scripts *Defaults.sql).
            foreach (var script in scripts.Where(s => isNew && s.Key.EndsWith("Defaults.sql")))
            {
                context.Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, script.Value);
            }
        }
    }
}
