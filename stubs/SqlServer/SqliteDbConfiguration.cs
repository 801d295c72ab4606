// Stands in for SQL Server: the EF6 configuration that a run selects by configuration
// (<entityFramework codeConfigurationType="Stubs.SqlServer.SqliteDbConfiguration, Stubs">) so that every
// DbContext reaches a SQLite file per database instead (see SqliteConnectionFactory), with its tables made from
// the context's model on first use (see SqliteTablesInitializer), and the server's list of databases is the list of
// those files (see SqliteCatalogInterceptor).
namespace Stubs.SqlServer
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Data.Entity.Core.Common;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Infrastructure.DependencyResolution;
    using System.Data.SQLite;
    using System.Data.SQLite.EF6;

    /// <summary>
    /// EF6 over SQLite in place of SQL Server.
    /// </summary>
    public class SqliteDbConfiguration : DbConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SqliteDbConfiguration"/> class.
        /// </summary>
        public SqliteDbConfiguration()
        {
            this.SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            this.SetProviderServices("System.Data.SQLite", new SqliteProviderServices());
            this.SetDefaultConnectionFactory(new SqliteConnectionFactory());
            this.SetProviderFactoryResolver(new FactoryResolver());
            this.AddDependencyResolver(new InitializerResolver());
            this.AddInterceptor(new SqliteCatalogInterceptor());
        }

        /// <summary>
        /// Gives the SQLite factory of a SQLite connection (whose netstandard build reports none).
        /// </summary>
        private class FactoryResolver : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                return connection is SQLiteConnection ? SQLiteFactory.Instance : DbProviderFactories.GetFactory(connection);
            }
        }

        /// <summary>
        /// Answers every context's initializer with <see cref="SqliteTablesInitializer{TContext}"/>, ahead of the
        /// initializers the contexts set for SQL Server.
        /// </summary>
        private class InitializerResolver : IDbDependencyResolver
        {
            public object GetService(Type type, object key)
            {
                return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDatabaseInitializer<>)
                    ? Activator.CreateInstance(typeof(SqliteTablesInitializer<>).MakeGenericType(type.GetGenericArguments()))
                    : null;
            }

            public IEnumerable<object> GetServices(Type type, object key)
            {
                var service = this.GetService(type, key);
                return service == null ? new object[0] : new[] { service };
            }
        }
    }
}
