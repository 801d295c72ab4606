/*
 * Brings databases up to date by using DbUp to run SQL scripts embedded in assemblies.
 * RunUpgradeScripts upgrades the user, main and logs databases in that order, then asks the
 * settings service to correct the music settings password, and returns one result per database.
 * UpgradeBrandDatabases applies the brand scripts to the user database and then to each valid
 * brand database. Both go through UpgradeDatabase, which builds a DbUp engine fed by
 * CustomScriptProvider with only .sql resources, each renamed to the part that starts at
 * "Scripts".
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Extensions;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.DataAccessLayer.LogsDb;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.DatabaseUpgrade;
    using DbUp;
    using DbUp.Builder;
    using DbUp.Engine;
    using DbUp.Engine.Output;
    using DbUp.Engine.Transactions;
    using DbUp.ScriptProviders;
    using DatabaseUpgradeResult = JaltaVan.Mix2WinNext.Services.DatabaseUpgrade.DatabaseUpgradeResult;

    public class DatabaseUpgradeService : IDatabaseUpgradeService
    {
        private readonly IQueryHandler<FindValidBrandsQuery, IList<Entities.Main.CfgBrand>> _findValidBrandsQueryHandler;
        private readonly ISettingsService _settingsService;
        private readonly IUpgradeLog _logger;

        public DatabaseUpgradeService(
            ISettingsService settingsService,
            IUpgradeLog logger,
            IQueryHandler<FindValidBrandsQuery, IList<Entities.Main.CfgBrand>> findValidBrandsQueryHandler)
        {
            _settingsService = settingsService;
            _logger = logger;
            _findValidBrandsQueryHandler = findValidBrandsQueryHandler;
        }

        public IList<IDatabaseUpgradeResult> RunUpgradeScripts()
        {
            var result = new List<IDatabaseUpgradeResult>();

            result.Add(this.UpgradeDatabase(ConnectionStrings.UserDbConnectionString, typeof(UserDbContext).Assembly, "Mix2WinNextUser"));
            result.Add(this.UpgradeDatabase(ConnectionStrings.MainDbConnectionString, typeof(MainDbContext).Assembly, "Mix2WinNextMain"));
            result.Add(this.UpgradeDatabase(ConnectionStrings.LogsDbConnectionString, typeof(LogsDbContext).Assembly, "Mix2WinNextLogs"));

            // Runs only after all three upgrade attempts have returned.
            _settingsService.AttemptPasswordCorrection(_settingsService.GetMusicSettings());

            return result;
        }

        /// <summary>
        /// The results are yielded lazily: no database is touched until the caller enumerates, and
        /// the brand list is queried only after the first result has been taken.
        /// </summary>
        public IEnumerable<IDatabaseUpgradeResult> UpgradeBrandDatabases()
        {
            yield return this.UpgradeDatabase(ConnectionStrings.UserDbConnectionString, typeof(BrandDbContext).Assembly, "Mix2WinNextUser");

            var brands = _findValidBrandsQueryHandler.Handle(new FindValidBrandsQuery(true));

            foreach (var brand in brands)
            {
                // Each brand's connection string is built from its DatabaseName, and the same name
                // is carried in its result.
                yield return this.UpgradeDatabase(ConnectionStrings.GetConnectionString(brand.DatabaseName), typeof(BrandDbContext).Assembly, brand.DatabaseName);
            }
        }

        private DatabaseUpgradeResult UpgradeDatabase(string connectionString, Assembly assembly, string databaseName)
        {
            var builder = DeployChanges.To
                .SqlDatabase(connectionString);

            var upgrader = WithScriptsEmbeddedInAssemblyFilenamesOnly(builder, assembly)
                .LogTo(_logger)
                .WithExecutionTimeout(TimeSpan.FromMinutes(15))
                .Build();

            var result = upgrader.PerformUpgrade();

            return new DatabaseUpgradeResult(result, databaseName);
        }

        private static UpgradeEngineBuilder WithScriptsEmbeddedInAssemblyFilenamesOnly(
            UpgradeEngineBuilder builder,
            Assembly assembly)
        {
            return builder.WithScripts(new CustomScriptProvider(assembly, s => s.EndsWith(".sql", StringComparison.InvariantCultureIgnoreCase)));
        }

        /// <summary>
        /// Wraps DbUp's embedded script provider so the scripts keep their contents but get shorter
        /// names.
        /// </summary>
        private class CustomScriptProvider : IScriptProvider
        {
            private readonly EmbeddedScriptProvider _scriptProvider;

            public CustomScriptProvider(Assembly assembly, Func<string, bool> filter)
            {
                _scriptProvider = new EmbeddedScriptProvider(assembly, filter);
            }

            public IEnumerable<SqlScript> GetScripts(IConnectionManager connectionManager)
            {
                var actualScripts = _scriptProvider.GetScripts(connectionManager);

                foreach (var actualScript in actualScripts)
                {
                    // Keeps the resource name from "Scripts" onward, so
                    // "My.Assembly.Scripts.001_Init.sql" becomes "Scripts.001_Init.sql"; DbUp
                    // journals executed scripts by name, so changing this changes which scripts
                    // count as already run.
                    var name = Regex.Match(actualScript.Name, @"Scripts\s*([^\n\r]*)").Value;

                    yield return new SqlScript(name, actualScript.Contents);
                }
            }
        }
    }
}
