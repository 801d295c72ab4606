/*
 * Writes dispense jobs as command files into the folder named by the general dispense job export
 * path setting. The FLINK route builds a command block with the dispense command factory, adds
 * color name and can size keys, inserts a quoted account name after the product marker and writes
 * FLINK.dat. The NOVAFLOW route registers the delivery, converts the job into text with its
 * delivery id and writes a time-stamped .csv. Both routes end in CreateAlternativeDispenseJob.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Services.Contracts.History;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands;
using JaltaVan.Mix2WinNext.Services.Udcp.CommandKeys;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class DispenseJobExportService : IDispenseJobExportService
    {
        private readonly IDispenseCommandFactory _dispenseCommandFactory;
        private ISettingsService _settingsService;
        private IDeliveryService _deliveryService;
        private ILogger _logger;

        public DispenseJobExportService(
            IDispenseCommandFactory dispenseCommandFactory,
            ISettingsService settingsService,
            IDeliveryService deliveryService,
            ILogger logger)
        {
            _dispenseCommandFactory = dispenseCommandFactory;
            _deliveryService = deliveryService;
            _settingsService = settingsService;
            _logger = logger;
        }

        public Task CreateFlinkDispenseCommandAsync(IHistoryUdcpDispenseJob dispenseJob)
        {
            // The work runs on the thread pool, and the returned task completes once the file has
            // been written or skipped.
            return Task.Run(() =>
            {
                const string DELIVERYACCOUNT = "Akzo";

                const string PRDADDITION = "@PRD";

                var dispenseCommand = _dispenseCommandFactory.Create(dispenseJob, true);
                var commandBlock = dispenseCommand.CommandBlock;

                commandBlock.AddCommandKey(new ClrCommandKey(dispenseJob.ColorName));
                commandBlock.AddCommandKey(new FrmCommandKey(dispenseJob.CansizeContents));

                // The quoted account name is inserted after every "@PRD" in the block text.
                var command = commandBlock.ToString().Replace($"{PRDADDITION}", $"{PRDADDITION} \"{DELIVERYACCOUNT}\"");

                CreateAlternativeDispenseJob(DispenseCommandType.FLINK, command);
            });
        }

        private enum DispenseCommandType
        {
            NOVAFLOW,
            FLINK
        }

        public async Task CreateNovaFlowDispenseCommandAsync(IHistoryUdcpDispenseJob dispenseJob, bool skipCreateDelivery = false)
        {
            // With skipCreateDelivery, the delivery service gets null instead of the job; the
            // delivery id is read from the job after registration.
            await _deliveryService.RegisterDeliveryAsync(skipCreateDelivery ? null : dispenseJob).ConfigureAwait(false);
            var deliveryId = dispenseJob.DeliveryId;
            var converter = new Udcp.UdcpDispenseJobConverter();
            var command = converter.CreateNovaflowDispenseCommand(dispenseJob, deliveryId);

            CreateAlternativeDispenseJob(DispenseCommandType.NOVAFLOW, command);
        }

        private void CreateAlternativeDispenseJob(DispenseCommandType commandType, string command)
        {
            // NOVAFLOW names carry the time as yyyyMMdd.hh.mm on a 12-hour clock, so two exports
            // within the same minute get the same name; FLINK always uses FLINK.dat.
            var commandFileName = commandType == DispenseCommandType.NOVAFLOW
                ? $"{commandType}{DateTime.Now.ToString("yyyyMMdd.hh.mm", new CultureInfo("en-US"))}.csv"
                : $"{commandType}.dat";

            var exportPath = _settingsService.GetGeneralSettingString(Settings.GENERALDISPENSEJOBEXPORTPATH);
            var fullPath = Path.Combine(exportPath, commandFileName);
            // If the setting is empty, taking the directory back from the combined path gives an
            // empty value, which the next check treats as no export.
            exportPath = Path.GetDirectoryName(fullPath);

            if (string.IsNullOrWhiteSpace(exportPath) || !Directory.Exists(exportPath))
            {
                return;
            }

            // Any earlier file with this name is removed first, so a blank command still clears
            // the previous export.
            File.Delete(fullPath);

            if (string.IsNullOrWhiteSpace(command))
            {
                return;
            }

            using (var streamWriter = new StreamWriter(fullPath))
            {
                streamWriter.Write(command);

                _logger.Info($"Created a '{commandType}' dispense job command and saved it to '{fullPath}'. Command : ");
                _logger.Info(command);
            }
        }
    }
}
