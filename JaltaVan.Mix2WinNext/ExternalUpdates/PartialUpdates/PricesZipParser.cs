/*
 * Applies a price update delivered as a password-protected zip. Parse unzips the file into the
 * partial updates folder, and when a prices.xml is found ImportPriceXmlFile writes its contents to
 * the main database, after which the xml is deleted. That import upserts colorant prices, base
 * paint prices, base paint margins, price group prices, brand price group prices and the version
 * row, all saved by one SaveChanges at the end. The zip is then moved under a timestamped name to
 * the processed folder, or to the failed folder when Parse hits an exception. Parse returns true
 * only when the import saved.
 */
using System;
using System.IO;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.ExternalUpdates.PriceImporter;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PartialUpdates
{
    // Unzips the prices file, then parses xml inside and stores in mix2win db
    public class PricesZipParser
    {
        private readonly IZipFileHandler _zipFileHandler;
        /// <summary>
        /// One context is created per parser instance and reused by every Parse call on it; rows
        /// loaded and added during an import are written by the single SaveChanges at its end.
        /// </summary>
        private readonly MainDbContext _mainDb;
        private readonly ILogger _logger;

        public PricesZipParser(IZipFileHandler zipFileHandler, IContextFactory<MainDbContext> mainDb, ILogger logger)
        {
            _zipFileHandler = zipFileHandler;
            _logger = logger;

            _mainDb = mainDb.Create();
        }

        /// <summary>
        /// Returns false for a missing file, a zip without prices.xml, an import that stored
        /// nothing, or any exception; only the exception path moves the zip to the failed folder.
        /// </summary>
        public bool Parse(string pricesFile)
        {
            try
            {
                var changedStored = false;

                // This exception is caught by the catch below, which logs it and tries to archive
                // the empty name; that move fails and is ignored, so the call returns false.
                if (string.IsNullOrWhiteSpace(pricesFile))
                {
                    throw new ArgumentNullException(nameof(pricesFile));
                }

                // A missing file returns false without any move, since there is nothing to
                // archive.
                if (!File.Exists(pricesFile))
                {
                    _logger.LogError("prices: file does not exists: " + pricesFile);
                    return false;
                }

                _logger.Info("prices: unzip " + pricesFile);
                // The password comes from the secure configuration under
                // "EncryptedProfilePassword" and is used for every prices zip.
                _zipFileHandler.Unzip(
                    pricesFile,
                    AppSettings.PartialUpdatesFolder,
                    SecureConfigManager.GetDecryptedValue("EncryptedProfilePassword"));

                // Only prices.xml is read from what the zip extracted.
                var xmlFile = Path.Combine(AppSettings.PartialUpdatesFolder, "prices.xml");
                if (File.Exists(xmlFile))
                {
                    changedStored = ImportPriceXmlFile(xmlFile);

                    // The extracted xml is deleted whatever ImportPriceXmlFile returned, so the
                    // next zip extracts into the folder without this file present.
                    File.Delete(xmlFile);
                }

                // Reached whenever no exception escapes, also when prices.xml was absent or the
                // import returned false; the return value reports those cases.
                ArchivePricesFile(pricesFile, AppSettings.PartialUpdateProcessed);

                return changedStored;
            }
            catch (Exception ex)
            {
                // Failures of the unzip, the delete or the processed move land here; the zip is
                // then moved to the failed folder.
                _logger.LogError("prices: failed to process prices file");
                _logger.LogError(ex);

                // A failed move here, for example when the zip is already gone, is swallowed so
                // Parse still returns false instead of throwing.
                try
                {
                    ArchivePricesFile(pricesFile, AppSettings.PartialUpdateFailed);
                }
                catch (Exception)
                {
                    // ignore
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true only after SaveChanges; a null deserialization result returns false, and
        /// any exception is logged and returns false, so import errors never reach the catch in
        /// Parse.
        /// </summary>
        private bool ImportPriceXmlFile(string xmlFile)
        {
            try
            {
                _logger.Info("prices: parse  " + xmlFile);

                using (var reader = new StreamReader(xmlFile))
                {
                    // deserialze prices.xml file
                    var parsedData = reader.DeserializeXml<PriceDataDto>();

                    if (parsedData == null)
                    {
                        return false;
                    }

                    // A file without a FieldsToUpdate section updates everything: all eight flags
                    // are set, so every colorant and base paint field is written and margins are
                    // imported.
                    if (parsedData.FieldsToUpdate == null)
                    {
                        // For backwards compatibility
                        parsedData.FieldsToUpdate = new FieldsToUpdate
                        {
                            UpdateColorantCost = true,
                            UpdateColorantMargin = true,
                            UpdateColorantTax = true,
                            UpdateProductBasepaintCost = true,
                            UpdateProductBasepaintMaxDiscount = true,
                            UpdateProductBasepaintMinPrice = true,
                            UpdateProductBasepaintTax = true,
                            UpdateProductMargins = true,
                        };
                    }

                    // All colorant price rows are loaded once and each xml colorant is matched in
                    // memory by ColorantId alone.
                    var colorants = _mainDb.ColorantsPrice.ToList();

                    foreach (var xmlColorant in parsedData.ColorantPrices)
                    {
                        var dbSavedColorant =
                            colorants.FirstOrDefault(e => e.ColorantId == xmlColorant.ColorantID);
                        // A new row gets only its key here; fields whose flag is off keep the
                        // entity's default values.
                        if (dbSavedColorant == null)
                        {
                            dbSavedColorant = new Entities.Main.ColorantsPrice();
                            dbSavedColorant.ColorantId = xmlColorant.ColorantID;

                            _mainDb.ColorantsPrice.Add(dbSavedColorant);
                        }

                        if (parsedData.FieldsToUpdate.UpdateColorantCost)
                        {
                            dbSavedColorant.Cost = xmlColorant.Cost;
                        }

                        if (parsedData.FieldsToUpdate.UpdateColorantTax)
                        {
                            dbSavedColorant.Tax = xmlColorant.Tax;
                        }

                        if (parsedData.FieldsToUpdate.UpdateColorantMargin)
                        {
                            dbSavedColorant.Margin = xmlColorant.Margin;
                        }
                    }

                    var basePaints = _mainDb.BasepaintsPrice.ToList();

                    // loop through the product prices in the prices.xml file
                    foreach (var xmlBase in parsedData.ProductPrices)
                    {
                        // A base paint price row is identified by all four ids together; an xml
                        // entry with BasePaintID 3, BrandId 1, CanSizeID 2 and ProductID 7 updates
                        // only the row holding exactly those four values, otherwise a new one is
                        // added.
                        var dbBaseSaved =
                            basePaints.FirstOrDefault(
                                e =>
                                    e.BasepaintId == xmlBase.BasePaintID
                                    && e.BrandId == xmlBase.BrandId
                                    && e.CansizeId == xmlBase.CanSizeID
                                    && e.ProductId == xmlBase.ProductID);
                        if (dbBaseSaved == null)
                        {
                            dbBaseSaved = new Entities.Main.BasepaintsPrice();

                            dbBaseSaved.BasepaintId = xmlBase.BasePaintID;
                            dbBaseSaved.BrandId = xmlBase.BrandId;
                            dbBaseSaved.CansizeId = xmlBase.CanSizeID;
                            dbBaseSaved.ProductId = xmlBase.ProductID;

                            _mainDb.BasepaintsPrice.Add(dbBaseSaved);
                        }

                        if (parsedData.FieldsToUpdate.UpdateProductBasepaintCost)
                        {
                            dbBaseSaved.BasepaintCost = xmlBase.BasePaintcost;
                        }

                        if (parsedData.FieldsToUpdate.UpdateProductBasepaintMaxDiscount)
                        {
                            dbBaseSaved.BasepaintMaxDiscount = xmlBase.BasePaintMaxDiscount;
                        }

                        if (parsedData.FieldsToUpdate.UpdateProductBasepaintMinPrice)
                        {
                            dbBaseSaved.BasepaintMinPrice = xmlBase.BasePaintMinPrice;
                        }

                        if (parsedData.FieldsToUpdate.UpdateProductBasepaintTax)
                        {
                            dbBaseSaved.BasepaintTax = xmlBase.BasePaintTax;
                        }
                    }

                    // Margins are touched only under this flag; when it is set, Margin1, Margin2
                    // and Delta are always all overwritten.
                    if (parsedData.FieldsToUpdate.UpdateProductMargins)
                    {
                        var basemargins = _mainDb.BasepaintsMargin.ToList();

                        // loop through the margins in the prices.xml file
                        foreach (var xmlMargin in parsedData.ProductMargins)
                        {
                            // Matched on the same four ids as the base paint prices.
                            var dbMarginSaved =
                                basemargins.FirstOrDefault(
                                    e =>
                                        e.BasepaintId == xmlMargin.BasePaintID
                                        && e.BrandId == xmlMargin.BrandId
                                        && e.CansizeId == xmlMargin.CanSizeID
                                        && e.ProductId == xmlMargin.ProductID);
                            if (dbMarginSaved == null)
                            {
                                dbMarginSaved = new Entities.Main.BasepaintsMargin();

                                dbMarginSaved.BasepaintId = xmlMargin.BasePaintID;
                                dbMarginSaved.BrandId = xmlMargin.BrandId;
                                dbMarginSaved.CansizeId = xmlMargin.CanSizeID;
                                dbMarginSaved.ProductId = xmlMargin.ProductID;

                                _mainDb.BasepaintsMargin.Add(dbMarginSaved);
                            }

                            dbMarginSaved.Margin1 = xmlMargin.Margin1;
                            dbMarginSaved.Margin2 = xmlMargin.Margin2;
                            dbMarginSaved.Delta = xmlMargin.Delta;
                        }
                    }

                    // Price groups have no flag: every group in the file is written, matched on
                    // the PriceGroup value alone.
                    var priceGroupsPrices = _mainDb.PriceGroupsPrice.ToList();

                    // Loop through the pricegroups in the prices.xml file
                    foreach (var xmlPriceGroup in parsedData.PriceGroups)
                    {
                        var dbSavedPriceGroup =
                           priceGroupsPrices.FirstOrDefault(
                               e =>
                                   e.PriceGroup == xmlPriceGroup.PriceGroup);
                        if (dbSavedPriceGroup == null)
                        {
                            dbSavedPriceGroup = new Entities.Main.PriceGroupsPrice
                            {
                                PriceGroup = xmlPriceGroup.PriceGroup
                            };

                            _mainDb.PriceGroupsPrice.Add(dbSavedPriceGroup);
                        }

                        dbSavedPriceGroup.Price = xmlPriceGroup.Price;
                    }

                    var priceGroupsBrandPrices = _mainDb.PriceGroupsBrandPrice.ToList();

                    // Loop through the pricegroups per brand in the prices.xml file
                    foreach (var xmlPriceGroup in parsedData.BrandPriceGroups)
                    {
                        // Brand price groups are matched on the pair of BrandId and PriceGroup, so
                        // the same group can hold a different price per brand.
                        var dbSavedPriceGroup =
                          priceGroupsBrandPrices.FirstOrDefault(
                              e =>
                                  e.BrandId == xmlPriceGroup.BrandID
                                  && e.PriceGroup == xmlPriceGroup.PriceGroup);
                        if (dbSavedPriceGroup == null)
                        {
                            dbSavedPriceGroup = new Entities.Main.PriceGroupsBrandPrice
                            {
                                BrandId = xmlPriceGroup.BrandID,
                                PriceGroup = xmlPriceGroup.PriceGroup
                            };

                            _mainDb.PriceGroupsBrandPrice.Add(dbSavedPriceGroup);
                        }

                        dbSavedPriceGroup.Price = xmlPriceGroup.Price;
                    }

                    // Store the version of the prices.xml file
                    var versionDb = _mainDb.PriceVersions.FirstOrDefault();
                    // Only the first version row is used; one is created when the table is empty.
                    if (versionDb == null)
                    {
                        versionDb = new Entities.Main.PriceVersion();
                        _mainDb.PriceVersions.Add(versionDb);
                    }

                    // A file without a PriceVersion element throws here, before SaveChanges, so
                    // none of the changes above are saved and the method returns false.
                    versionDb.Version = parsedData.PriceVersion.Version;

                    // Save to DB
                    _mainDb.SaveChanges();
                    // true means SaveChanges ran, not that any value differed from what was
                    // stored.
                    return true;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("Failed to parse $" + xmlFile);
                _logger.LogError(ex);
            }

            // Reached only after an exception was logged above.
            return false;
        }

        /// <summary>
        /// The archive name is built from the zip's file name through
        /// PathExtensions.GenerateSafeFilenameWithTimestamp and placed in the given folder.
        /// </summary>
        private static void ArchivePricesFile(string priceFile, string newFolder)
        {
            var archiveFile = PathExtensions.GenerateSafeFilenameWithTimestamp(Path.GetFileName(priceFile));
            var newFileName = Path.Combine(newFolder, archiveFile);
            // The two-argument File.Move throws when the target file already exists or the folder
            // is missing; Parse handles that through its catch.
            File.Move(priceFile, newFileName);
        }
    }
}
