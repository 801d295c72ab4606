/*
 * Imports one entity type from a CSV export into a brand database, with TMap telling CsvHelper how
 * header names bind to TEntity properties. Each public operation goes through ExecuteForSubset,
 * which registers the map, streams records and hands them in batches to a callback that shares one
 * context. Insert bulk-copies batches with SqlBulkCopy, Update marks each entity modified and
 * saves, and Delete builds a parameterised DELETE keyed on the entity's store key columns. Table
 * names, key names and column names come from Entity Framework's store-space metadata, looked up
 * by TEntity's type name.
 */
namespace JaltaVan.Mix2WinNext.MixManExportProcessor.Strategies
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Infrastructure;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Common;
    using Common.Diagnostics;
    using CsvHelper;
    using CsvHelper.Configuration;
    using CsvHelper.TypeConversion;
    using Database.Brand;
    using Factories.Contracts;
    using FastMember;

    internal class GenericStrategy<TEntity, TMap> : IEntityStrategy
        where TEntity : class
        where TMap : ClassMap<TEntity>
    {
        private readonly IContextFactory<BrandDbContext> _dbContextFactory;
        private readonly ILogger _logger;

        public GenericStrategy(IContextFactory<BrandDbContext> dbContextFactory, ILogger logger)
        {
            _dbContextFactory = dbContextFactory;
            _logger = logger;
        }

        public void Insert(CsvReader reader, string database)
        {
            var entityType = typeof(TEntity);
            // Resolved once before reading starts; the same table name is used for every batch.
            var table = GetTableName<TEntity>(database);

            try
            {
                ExecuteForSubset(
                    reader,
                    database,
                    (context, list) =>
                    {
                        // The map is available here because ExecuteForSubset registers TMap before
                        // reading any record, and this callback only runs after that.
                        var classMap = reader.Configuration.Maps[entityType];
                        try
                        {
                            DoBulkCopy(context, table, classMap, list);
                        }
                        catch (SqlException)
                        {
                            // On a SQL error the batch is passed through DistinctBy with the store
                            // key names and, if anything remains, copied once more; a failure on
                            // that second copy is not caught here.
                            var keys = GetKeys(context);
                            var newlist = list.DistinctBy(keys).ToList();
                            if (newlist.Any())
                            {
                                DoBulkCopy(context, table, classMap, newlist);
                            }
                        }
                    });
            }
            catch (TypeConverterException e)
            {
                // Conversion failures are logged and rethrown, so the import stops at the first
                // value CsvHelper cannot convert.
                _logger.LogError(e);
                throw;
            }
        }

        public void Update(CsvReader reader, string database)
        {
            ExecuteForSubset(
                reader,
                database,
                (context, list) =>
                    {
                        foreach (var item in list)
                        {
                            // Marking each record Modified makes SaveChanges issue an update for
                            // every mapped column of that row, keyed on its primary key, in
                            // batches of 200.
                            context.Entry(item).State = EntityState.Modified;
                        }
                        
                        context.SaveChanges();
                    },
                200);
        }

        public void Delete(CsvReader reader, string database)
        {
            var brandDbContext = _dbContextFactory.Create(database, false);

            // Key names come from the store model, so the WHERE clause uses column names, and only
            // properties whose names match a key exactly are used.
            var keys = GetKeys(brandDbContext).ToList();

            var table = GetTableName<TEntity>(database);

            var properties =
                typeof(TEntity).GetProperties().Where(p => keys.Contains(p.Name)).ToList();

            ExecuteForSubset(
                reader,
                database,
                (context, list) =>
                    {
                        // For two keys A and B and two records this builds "DELETE FROM table
                        // WHERE (A = @p0 AND B = @p1)  OR  (A = @p2 AND B = @p3)". The parameter
                        // index is the running count, so names stay unique across records.
                        // ExecuteForSubset never passes an empty list, so the parentheses always
                        // enclose at least one record.
                        var query = $"DELETE FROM {table} WHERE (";
                        var parameters = new List<object>();

                        var outter = true;

                        foreach (var i in list)
                        {
                            if (!outter)
                            {
                                query += ")  OR  (";
                            }

                            var inner = true;

                            foreach (var property in properties)
                            {
                                if (!inner)
                                {
                                    query += " AND ";
                                }

                                query += $"{property.Name} = @p{parameters.Count}";
                                parameters.Add(property.GetValue(i, null));

                                inner = false;
                            }

                            outter = false;
                        }

                        query += ")";

                        try
                        {
                            context.Database.ExecuteSqlCommand(query, parameters.ToArray());
                        }
                        catch (DbUpdateException ex)
                        {
                            // A failed delete batch is only logged; the remaining batches still
                            // run.
                            _logger.LogError(ex);
                        }
                    },
                200);
        }

        private void DoBulkCopy(DbContext brandDbContext, string table, ClassMap classMap, IList<TEntity> entities)
        {
            if (entities == null || !entities.Any())
            {
                return;
            }

            // The database is created if it is missing, and the check is repeated because creation
            // may not have produced it.
            if (!brandDbContext.Database.Exists())
            {
                brandDbContext.Database.CreateIfNotExists();
            }

            if (brandDbContext.Database.Exists())
            {
                // FastMember's ObjectReader exposes each entity's properties as columns named
                // after the property, which SetColumnMappings uses as source columns.
                using (var reader = ObjectReader.Create(entities))
                {
                    // The bulk copy opens its own connection from the context's connection string
                    // and takes a table lock for the duration of the copy.
                    using (var sqlBulkCopy = new SqlBulkCopy(
                                                    brandDbContext.Database.Connection.ConnectionString,
                                                    SqlBulkCopyOptions.TableLock))
                    {
                        SetColumnMappings(brandDbContext, classMap, sqlBulkCopy);

                        // Allows up to 300 seconds for a batch, which can hold up to 100000 rows
                        // when called from Insert.
                        sqlBulkCopy.BulkCopyTimeout = 300;
                        sqlBulkCopy.DestinationTableName = table;
                        sqlBulkCopy.NotifyAfter = 1000;
                        sqlBulkCopy.WriteToServer(reader);
                    }
                }
            }
            else
            {
                _logger.LogError($"Database {brandDbContext.Database.Connection.Database} does not exist.");
            }
        }

        private static void SetColumnMappings(DbContext context, ClassMap classMap, SqlBulkCopy sqlBulkCopy)
        {
            var sqlServermeta = GetTypeMetadata(context);
            foreach (MemberMap memberMap in classMap.MemberMaps)
            {
                // The header "[ColorClassID]" becomes "ColorClassID". It is then matched
                // case-insensitively against the store entity's property names to get the real
                // column name, while the source column is the entity member, e.g. ColorClassId.
                // First throws if no store property matches.
                var nameFromCsv = memberMap.Data.Names.First().Replace("[", string.Empty)
                    .Replace("]", string.Empty);
                var propertyName = sqlServermeta.Properties.First(t => t.Name.Equals(nameFromCsv, StringComparison.OrdinalIgnoreCase))
                    .Name;
                sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping
                                               {
                                                   SourceColumn = memberMap.Data.Member.Name,
                                                   DestinationColumn = propertyName
                                               });
            }
        }

        /// <summary>
        /// Streams records from the reader and calls the callback every time batch records have
        /// collected, then once more for any remainder. For example, 250 records with batch 100
        /// give calls with 100, 100 and 50 items. The callback never sees an empty list, and the
        /// one context created here is shared by all calls and disposed afterwards.
        /// </summary>
        private void ExecuteForSubset(
            IReader reader,
            string database,
            Action<BrandDbContext, List<TEntity>> callback,
            int batch = 100000)
        {
            callback.ThrowArgumentNullIfNull(nameof(callback));

            reader.Configuration.RegisterClassMap<TMap>();
            // Setting MissingFieldFound to null makes CsvHelper skip mapped fields absent from the
            // file instead of throwing.
            reader.Configuration.MissingFieldFound = null;

            using (var brandDbContext = _dbContextFactory.Create(database, false))
            {
                var list = new List<TEntity>();
                try
                {
                    foreach (var o in reader.GetRecords<TEntity>())
                    {
                        list.Add(o);
                        if (list.Count == batch)
                        {
                            callback(brandDbContext, list);
                            // A fresh list is started rather than cleared, so a callback that
                            // keeps a reference to the previous batch still sees its items.
                            list = new List<TEntity>();
                        }
                    }
                }
                catch (CsvHelperException e)
                {
                    _logger.LogError(e);
                    throw;
                }

                // execute for remaining items
                if (list.Any())
                {
                    callback(brandDbContext, list);
                }
            }
        }

        /// <summary>
        /// Returns a fixed table name for the five row types listed, and otherwise takes the table
        /// from the SQL that Entity Framework generates for a plain query over T. This second
        /// context is created with true where the others use false.
        /// </summary>
        private string GetTableName<T>(string database) where T : class
        {
            // check for DTO's not matching an actual entity name
            Dictionary<string, string> tables = new Dictionary<string, string>
                                                    {
                                                        { "BrandRemark", "BrandRemarks" },
                                                        { "ColorCollectionColorColorClass", "ColorCollectionColorColorClasses" },
                                                        { "ColorRemark", "ColorRemarks" },
                                                        { "ProductRemark", "ProductRemarks" },
                                                        { "ProductProductSpecification", "ProductProductSpecifications" }
                                                    };

            if (tables.ContainsKey(typeof(T).Name))
            {
                return tables[typeof(T).Name];
            }

            // Get context for full entity list
            using (var entityDbContext = _dbContextFactory.Create(database, true))
            {
                var objectSet = ((IObjectContextAdapter)entityDbContext).ObjectContext.CreateObjectSet<T>();
                var sql = objectSet.ToTraceString();
                // Captures the text between "FROM " and " AS", so "SELECT ... FROM [dbo].[Brands]
                // AS [Extent1]" yields "[dbo].[Brands]", brackets included. This value is used
                // directly as the bulk-copy destination and in the DELETE text.
                var regex = new Regex("FROM (?<table>.*) AS");
                var match = regex.Match(sql);
                var table = match.Groups["table"].Value; 
                return table;
            }
        }

        private static IEnumerable<string> GetKeys(IObjectContextAdapter dbContext)
        {
            return GetTypeMetadata(dbContext).KeyMembers.Select(k => k.Name);
        }

        private static EntityType GetTypeMetadata(IObjectContextAdapter context)
        {
            // Reads the store (SSpace) model and requires exactly one entity type named like
            // TEntity; Single throws if there is none or more than one.
            return ((EntityConnection)context.ObjectContext.Connection).GetMetadataWorkspace()
                .GetItems(DataSpace.SSpace)
                .Where(s => s.BuiltInTypeKind == BuiltInTypeKind.EntityType).Select(s => s as EntityType)
                .Single(m => m != null && m.Name == typeof(TEntity).Name);
        }
    }
}
