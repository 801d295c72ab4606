/*
 * Handles the "brands" command in the setup handler chain. It reads brand records from the V18
 * database, matches each valid one to a .boz or .bo2 file in a folder, and passes that file to the
 * brand output service for export. The folder is the command parameter or, when that is blank, the
 * installer's original source folder. After queueing, the updated databases are replaced once. The
 * count of non-own-colors brands reported by the brands service then decides success.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Setup.UI.Processing
{
    internal class BrandHandler : Handler
    {
        private readonly IBrandOutputService _brandOutputService;
        private readonly IBrandsService _brandService;

        public BrandHandler(ILogger logger, IBrandOutputService brandOutputService, IBrandsService brandService)
            : base(logger)
        {
            _brandOutputService = brandOutputService;
            _brandService = brandService;
        }

        /// <summary>
        /// The command name matches case-insensitively, and the parameter plays no part in choosing
        /// this handler.
        /// </summary>
        protected override bool CanHandle(string command, string parameter)
            => command?.Equals("brands", StringComparison.OrdinalIgnoreCase) ?? false;

        protected override bool HandleInternal(string parameter)
        {
            // A non-blank parameter must name an existing directory. A blank one leaves the choice
            // of folder to InstallBrands.
            if (!string.IsNullOrWhiteSpace(parameter))
            {
                var filepath = Path.GetFullPath(parameter);
                if (!Directory.Exists(filepath))
                {
                    Logger.Info("Brands directory not found: " + filepath);
                    return false;
                }
            }

            // Only brands flagged valid in V18 are handed on for installation.
            var availableBrands = GetV18Brands().Where(b => b.BrandValid).ToList();
            Logger.Info($"Number of available brands in V18: {availableBrands.Count} ({string.Join(", ", availableBrands.Select(b => b.BrandName))})");

            // Lists the brands the service knows before installation, excluding own-colors brands.
            // It is used only in the log line below.
            var updatedAvailableBrands = string.Join(", ", _brandService.GetBrands(true).Where(b => !b.IsOwnColors).Select(b => b.MainBrand.BrandName));

            var installedBrands = InstallBrands(availableBrands, parameter);
            Logger.Info($"Number of available brands in V19: {installedBrands} ({updatedAvailableBrands})");

            // Success means at least one non-own-colors brand is present afterwards, whether or
            // not anything was queued in this run.
            return installedBrands > 0;
        }

        /// <summary>
        /// Returns the brand count reported by the brands service after installation, not the
        /// number of files exported in this call.
        /// </summary>
        private int InstallBrands(IEnumerable<CfgBrand> brands, string parameter, bool onlyValidBrands = true)
        {
            var updatesAvailableCount = 0;
            var updatesSendCount = 0;

            // Falls back to the original source folder, and then to the current directory when
            // that is null.
            var path = Path.GetFullPath(string.IsNullOrWhiteSpace(parameter) ? InstallerBootstrapper.OriginalSourceFolder ?? "." : parameter);
            // Only files directly in the folder are listed, and the extension check ignores case.
            var files = new DirectoryInfo(path).EnumerateFiles().Where(f => f.Extension.Equals(".boz", StringComparison.InvariantCultureIgnoreCase) || f.Extension.Equals(".bo2", StringComparison.InvariantCultureIgnoreCase)).ToList();

            foreach (var brand in brands)
            {
                // Brands without a database name are skipped before counting, so they never appear
                // in the expected total.
                if (string.IsNullOrWhiteSpace(brand.DatabaseName))
                {
                    continue;
                }

                if (!brand.BrandValid && onlyValidBrands)
                {
                    continue;
                }

                Logger.Info($"Locating brand: {brand.BrandName}");
                updatesAvailableCount++;

                // Compares each file name without its extension to the database name with ".mdf"
                // removed, ignoring case. For Brand1.mdf, both Brand1.boz and Brand1.bo2 match,
                // and descending name order picks Brand1.boz.
                var brandFilename = files.Where(f =>
                        f.Name.Replace(f.Extension, string.Empty)
                            .Equals(brand.DatabaseName.Replace(".mdf", string.Empty),
                                StringComparison.InvariantCultureIgnoreCase))
                    .OrderByDescending(f => f.Name)
                    .Select(f => f.Name)
                    .FirstOrDefault();

                if (brandFilename == null)
                {
                    Logger.Info($"Brand not found on disk: {brand.BrandName}");
                    continue;
                }

                var file = Path.Combine(path, brandFilename);

                // The file list was taken before the loop, so existence is checked again just
                // before export.
                if (File.Exists(file))
                {
                    Logger.Info($"Queueing brand: {brand.BrandName} (V18: {brand.DatabaseName}, V19: {brandFilename})");
                    // Only a Success result counts the brand as sent. Any other result is logged
                    // and the loop moves on.
                    var brandUpdateResult = _brandOutputService.ProcessExport(file);
                    if (brandUpdateResult == BrandUpdateResults.Success)
                    {
                        Logger.Info($"Succesfully queued brand: {brand.BrandName}");
                        updatesSendCount++;
                    }
                    else
                    {
                        Logger.Info($"Failed to queue brand: {brand.BrandName} ({brandUpdateResult})");
                    }
                }
                else
                {
                    Logger.Info($"Brand not found on disk: {brand.BrandName}");
                }
            }

            // Example: three brands with database names, one missing on disk and one failing
            // export, gives 1 sent of 3 expected and this log line.
            if (updatesSendCount < updatesAvailableCount)
            {
                Logger.Info($"Less brands than expected were queued ({updatesSendCount} instead of expected {updatesAvailableCount}).");
            }

            if (updatesSendCount > 0)
            {
                // Databases are replaced once after the loop, and only when at least one export
                // succeeded.
                _brandOutputService.ReplaceUpdatedDatabases();
            }

            // Counted after the replacement, so the result reflects what the brands service
            // reports now.
            var numberOfBrandsActuallyInstalled = _brandService.GetBrands(true).Count(b => !b.IsOwnColors);
            if (updatesSendCount > numberOfBrandsActuallyInstalled)
            {
                Logger.Info($"Less brands than queued were installed ({numberOfBrandsActuallyInstalled} instead of expected {updatesSendCount}).");
            }

            return numberOfBrandsActuallyInstalled;
        }

        /// <summary>
        /// Reads every CFGBrands row with a positive BrandID from the V18 catalog. BrandValid is
        /// true only when the column's text parses as boolean true, so a NULL column becomes false.
        /// </summary>
        private static IEnumerable<CfgBrand> GetV18Brands()
        {
            var brands = new List<CfgBrand>();
            const string query = "SELECT BrandName, DatabaseName, BrandValid FROM CFGBrands WHERE BrandID > 0";
            using (var connection = new SqlConnection(ConnectionStrings.Build(ConnectionStrings.Instance.V18, ConnectionStrings.Catalog.Mix2WinNxt)))
            {
                connection.Open();

                using (var command = new SqlCommand(query, connection))
                {
                    var reader = command.ExecuteReader();
                    try
                    {
                        while (reader.Read())
                        {
                            var brand = new CfgBrand
                            {
                                BrandName = reader[0].ToString(),
                                DatabaseName = reader[1].ToString(),
                                BrandValid = bool.TryParse(reader[2].ToString(), out var parsedBool) && parsedBool,
                            };
                            brands.Add(brand);
                        }
                    }
                    finally
                    {
                        // Closing in finally releases the reader even when building a brand
                        // throws.
                        reader.Close();
                    }
                }
            }

            return brands;
        }
    }
}
