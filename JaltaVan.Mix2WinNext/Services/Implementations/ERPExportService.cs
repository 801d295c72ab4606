/*
 * Exports a dispensed job as a fixed-layout text file, one value per line, into a folder taken
 * from the general settings. OnJobDispensed acts only on jobs that are also history jobs, only
 * when the export path setting is non-empty, and only when that folder exists. Field widths are
 * set by padding and truncation, numeric ids are zero-padded, and money and shot values use the
 * pt-BR culture. Any exception while building or writing the file is logged and swallowed, so the
 * caller never sees an export failure.
 */
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Acropolis;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class ERPExportService : IERPExportService
    {
        /// <summary>
        /// Formats for the date and time lines; "H" gives a 24-hour hour without a leading zero,
        /// for example 9:05:07.
        /// </summary>
        private const string DATE_FORMAT_US = "MM/dd/yyyy";
        private const string TIME_FORMAT = "H:mm:ss";
        /// <summary>
        /// Used with "F2" to get a comma decimal separator, for example 12.5 becomes "12,50".
        /// </summary>
        private static readonly CultureInfo CultureBrazil = new CultureInfo("pt-BR");

        private readonly ISettingsService _settingsService;
        private readonly ILogger _logger;
        private readonly IPriceCalculator _priceCalculator;

        public ERPExportService(ISettingsService settingsService, ILogger logger, IPriceCalculator priceCalculator)
        {
            _settingsService = settingsService;
            _logger = logger;
            _priceCalculator = priceCalculator;
        }

        public void OnJobDispensed(Entities.Dispense.IUdcpDispenseJob dispenseJob)
        {
            // A null job throws, but a job that is not a history job is skipped without a message.
            if (dispenseJob == null) { throw new ArgumentNullException(nameof(dispenseJob)); }

            var historyJob = dispenseJob as Entities.Dispense.IHistoryUdcpDispenseJob;

            if (historyJob == null) { return; }

            // An empty default means export stays off until a path is configured.
            var path = _settingsService.GetGeneralSettingString(Settings.GENERALERPEXPORTPATH, "");

            if (string.IsNullOrEmpty(path)) { return; }

            // The file name uses eight digits, so delivery id 1234 gives 00001234.txt; exporting
            // the same id again overwrites that file.
            var exportFilePath = Path.Combine(path, historyJob.DeliveryId.ToString("D8") + ".txt");

            try
            {
                if (!Directory.Exists(path))
                {
                    _logger.LogError("Path to erp does not exist:" + path);
                    return;
                }

                var text = new StringBuilder();
                // The first line repeats the delivery id with nine digits, so 1234 becomes
                // 000001234.
                text.AppendLine(historyJob.DeliveryId.ToString("D9"));
                text.AppendLine(DateTime.Now.ToString(DATE_FORMAT_US));
                text.AppendLine(DateTime.Now.ToString(TIME_FORMAT));
                text.AppendLine(historyJob.Customer.CustomerId.ToString("D9"));
                // PadRight followed by Substring makes the field exactly 50 characters: short
                // names are space-padded and long ones are cut.
                text.AppendLine(historyJob.Customer.Name.PadRight(50).Substring(0, 50));
                var shopAssistantId = 0;
                var shopAssitantName = string.Empty;
                // Without a shop assistant in the settings, the id line is nine zeros and the name
                // line is 30 spaces.
                if (AppSettings.ShopAssistantId.HasValue)
                {
                    shopAssistantId = AppSettings.ShopAssistantId.Value;
                    shopAssitantName = AppSettings.ShopAssistantName;
                }
                text.AppendLine(shopAssistantId.ToString("D9"));
                text.AppendLine(shopAssitantName.PadRight(30));
                text.AppendLine("Order Item?");
                text.AppendLine(historyJob.Product.ProductId.ToString("D9"));
                text.AppendLine(historyJob.Product.Name.PadRight(50).Substring(0, 50));
                text.AppendLine(historyJob.ProductBasepaint.Name.PadRight(10).Substring(0, 10));
                text.AppendLine(historyJob.ProductBasepaint.Name.PadRight(50).Substring(0, 50));
                text.AppendLine(historyJob.ProductBasepaint.ProductBasepaintId.ToString("D9"));
                double cansizeFactor = AcropolisService.GetCansizeFactorTo1Liter(historyJob.Cansize, historyJob.ProductBasepaint.Density);
                // Contents × factor × 1000 is written with the default ToString and left-padded
                // with zeros to at least 12 characters; a longer value is not cut.
                double cansizeInGrams = historyJob.Cansize.Contents * cansizeFactor * 1000;
                text.AppendLine(cansizeInGrams.ToString().PadLeft(12, '0'));
                text.AppendLine(historyJob.ActuallyDispensedCans.ToString("D12"));
                // A null colour name gives an empty line, because AppendLine with null appends
                // only the line terminator.
                text.AppendLine(historyJob.ColorName?.PadRight(40).Substring(0, 40));
                var colorNumber = historyJob.ColorNumber1 ?? string.Empty;
                text.AppendLine(colorNumber.PadRight(50).Substring(0, 50));
                // Always writes exactly 10 colorant-name lines; missing slots become 10 spaces and
                // any colorants after the tenth are not written.
                for (var i = 0; i < 10; i++)
                {
                    var name = i < historyJob.Colorants.Count ? historyJob.Colorants[i].Name : string.Empty;
                    text.AppendLine(name.ToUpper().PadRight(10).Substring(0, 10));
                }
                // Prices are computed once and used by the volume and price lines that follow the
                // shot lines.
                var priceData = _priceCalculator.Calculate(historyJob);
                for (var i = 0; i < 10; i++)
                {
                    // Shots of 1.5 format as "1,50" and pad to "000000001,50"; an empty slot
                    // writes 0 as "000000000,00".
                    var shots = i < historyJob.Colorants.Count ? historyJob.Colorants[i].Shots : 0d;
                    text.AppendLine(shots.ToString("F2", CultureBrazil).PadLeft(12, '0'));
                }
                text.AppendLine((priceData.TotalVolume * 1000).ToString().PadLeft(12, '0'));
                text.AppendLine(priceData.BasePaintPrice.ToString("F2", CultureBrazil).PadLeft(12, '0'));
                text.AppendLine(priceData.TotalColorantCost.ToString("F2", CultureBrazil).PadLeft(12, '0'));
                text.AppendLine(priceData.BasePaintPrice.ToString("F2", CultureBrazil).PadLeft(12, '0'));
                text.AppendLine(priceData.TotalColorantsPrice.ToString("F2", CultureBrazil).PadLeft(12, '0'));
                text.AppendLine(priceData.TotalPrice.ToString("F2", CultureBrazil).PadLeft(12, '0'));
                // Fixed blank filler lines of 60 and 255 spaces come before the second colour
                // number line.
                text.AppendLine(string.Empty.PadLeft(60, ' '));
                text.AppendLine(string.Empty.PadLeft(255, ' '));
                var colorNumber2 = historyJob.ColorNumber2 ?? string.Empty;
                text.AppendLine(colorNumber2.PadRight(50).Substring(0, 50));

                File.WriteAllText(exportFilePath, text.ToString());
            }
            catch (Exception e)
            {
                // The log records the target path and delivery id, then the exception itself.
                _logger.LogError(string.Format("Failed to export to ERP file:{0} for history udcp job with delivery id:{1}", exportFilePath, historyJob.DeliveryId));
                _logger.LogError(e);
            }
        }
    }
}
