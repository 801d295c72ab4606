/*
 * Collects version and configuration facts about the running application. Release and build
 * versions come from the entry assembly captured at construction. The rest is delegated to
 * IQueryHandlerInvoker, either by result type alone or with an explicit query object. Most methods
 * return the invoker's task without awaiting it. GetLastMorningCleanDateAsync is the one async
 * method: it looks up the configured dispenser and feeds its id into a morning-clean query.
 */
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using CSharpFunctionalExtensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class Mix2WinNextInformationService : IMix2WinNextInformationService
    {
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;
        private readonly Assembly _assembly;

        public Mix2WinNextInformationService(IQueryHandlerInvoker queryHandlerInvoker)
        {
            _queryHandlerInvoker = queryHandlerInvoker;
            // Captured once, so both version methods describe the executable that started the
            // process rather than the assembly holding this class.
            _assembly = Assembly.GetEntryAssembly();
        }

        /// <summary>
        /// This is an expression-bodied property, so each read starts a new invoker call and
        /// nothing is cached.
        /// </summary>
        private Task<CfgDispenser> ConfiguredDispenserAsync => _queryHandlerInvoker.InvokeAsync<CfgDispenser>();

        public string GetReleaseVersion()
        {
            // Reads the product version string from the executable file's version resource. This
            // string can differ from the numeric assembly version that GetBuildVersion returns.
            return FileVersionInfo.GetVersionInfo(_assembly.Location).ProductVersion;
        }

        public Version GetBuildVersion()
        {
            return _assembly.GetName().Version;
        }

        public Task<VersionInfo> GetDataVersionAsync()
        {
            return _queryHandlerInvoker.InvokeAsync<VersionInfo>();
        }

        public Task<string> GetSqlVersionAsync()
        {
            return _queryHandlerInvoker.InvokeAsync<string>(new GetSqlVersionQuery());
        }

        public Task<PriceVersion> GetPriceVersionAsync()
        {
            return _queryHandlerInvoker.InvokeAsync<PriceVersion>();
        }

        public Task<int> GetNumberOfCustomerColorsAsync()
        {
            return _queryHandlerInvoker.InvokeAsync<int>(new GetNumberOfCustomerColorsQuery());
        }

        public Task<IList<Mix2WinBrand>> GetActiveBrandDatabasesAsync()
        {
            return _queryHandlerInvoker.InvokeAsync<IList<Mix2WinBrand>>(new GetMix2WinBrandsQuery(true));
        }

        public Task<CfgDispenser> GetConfiguredDispenserAsync()
        {
            return ConfiguredDispenserAsync;
        }

        public Task<List<CfgSpectro>> GetConfiguredSpectrosAsync()
        {
            return _queryHandlerInvoker.InvokeAsync<List<CfgSpectro>>();
        }

        public async Task<DateTime?> GetLastMorningCleanDateAsync()
        {
            DateTime? lastMcDate = null;
            // Each mention of ConfiguredDispenserAsync starts its own dispenser query. The .Result
            // below waits synchronously for the second query, and a null dispenser makes the
            // morning-clean query use DispenserId 0.
            if (ConfiguredDispenserAsync != null)
            {
                CfgDispenserMC result =
                    await
                        _queryHandlerInvoker.InvokeAsync<CfgDispenserMC>(
                            new GetLastMorningCleanQuery(ConfiguredDispenserAsync.Result?.DispenserId ??
                                                         0)).ConfigureAwait(false);
                lastMcDate = result.LastMCDate;
            }

            return lastMcDate;
        }

        public Task<DateTime?> GetExpiryDateAsync()
        {
            return _queryHandlerInvoker.InvokeAsync<DateTime?>(new GetExpiryDateQuery());
        }

        public Task<Maybe<string>> GetMarketingVersionAsync()
        {
            // The file name is joined to the configured marketing folder. The Maybe result can be
            // empty, so callers must handle the case where it holds no value.
            return _queryHandlerInvoker.InvokeAsync<Maybe<string>>(new GetMarketingVersionQuery(Path.Combine(AppSettings.MarketingFolder, "UpdateVersion.txt")));
        }
    }
}
