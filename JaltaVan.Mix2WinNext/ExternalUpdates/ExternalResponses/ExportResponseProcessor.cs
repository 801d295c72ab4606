/*
 * Turns an export response file into a delivery date update. CreateParser picks a parser from the
 * file extension (only .nfl is handled) and throws for a missing file or any other extension.
 * ProcessAsync then reads the job id and delivery date from that parser and hands them to the
 * delivery service, whose result becomes the outcome. Exceptions from CreateParser and the parser
 * reach the caller.
 */
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.History;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.ExternalResponses
{
    public class ExportResponseProcessor : IExportResponseProcessor
    {
        private readonly ILogger _logger;
        private readonly IDeliveryService _deliveryService;
        public ExportResponseProcessor(ILogger logger, IDeliveryService deliveryService)
        {
            _logger = logger;
            _deliveryService = deliveryService;
        }

        public async Task<bool> ProcessAsync(string filePath)
        {
            var dispenseExportResponseParser = CreateParser(filePath);
            // The && short-circuits, so when the id is not an integer the delivery service is
            // never called and false is returned.
            return int.TryParse(dispenseExportResponseParser.UniqueDispenseJobExportId, out var uniqueId) &&
                   await _deliveryService.SetDeliveryDateAsync(uniqueId, dispenseExportResponseParser.DateDelivered);
        }

        private IDispenseExportResponseParser CreateParser(string filePath)
        {
            if (System.IO.File.Exists(filePath))
            {
                var extension = System.IO.Path.GetExtension(filePath);
                // The extension is lower-cased first, so "job.NFL" and "job.nfl" both take the
                // NovaFlow parser.
                switch (extension?.ToLowerInvariant())
                {
                    case ".nfl":
                        return new NovaFlowDispenseExportResponseParser(System.IO.File.ReadAllText(filePath));
                    default:
                        throw new System.NotSupportedException(
                            $"DispenseExportResponseParser : file with '{extension}' not supported!");
                }
            }

            throw new System.IO.FileNotFoundException(
                $"DispenseExportResponseParser : file with name '{filePath}' does not exist!");
        }
    }
}
