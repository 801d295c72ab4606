/*
 * Turns a dispense request file into a processor that can handle it by trying each known XML
 * format in turn. Load first reads the file as a CaRMA request. If that yields nothing, it reads
 * it as a third-party request and hands the parsed object to the matching processor factory.
 * Callers get null for an empty path, a missing file, or a file that neither format accepts.
 */
using System;
using System.IO;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.ExternalUpdates.Contracts.DispenseRequests;
using JaltaVan.Mix2WinNext.ExternalUpdates.DispenseRequests.Formats.CaRMA;
using JaltaVan.Mix2WinNext.ExternalUpdates.DispenseRequests.Formats.ThirdParty;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.DispenseRequests
{
    public class ExternalDispenseFactory
    {
        private readonly CarmaDispenseProcessor.Factory _carmaDispenseProcessorFactory;
        private readonly ThirdPartyDispenseProcessor.Factory _thirdPartyDispenseProcessorFactory;
        private readonly ILogger _logger;

        /// <summary>
        /// Delegate type for obtaining new instances. The two processor factory fields follow the
        /// same pattern but take the parsed request as their argument.
        /// </summary>
        public delegate ExternalDispenseFactory Factory();

        public ExternalDispenseFactory(
            CarmaDispenseProcessor.Factory carmaDispenseProcessorFactory,
            ThirdPartyDispenseProcessor.Factory thirdPartyDispenseProcessorFactory,
            ILogger logger)
        {
            _carmaDispenseProcessorFactory = carmaDispenseProcessorFactory;
            _thirdPartyDispenseProcessorFactory = thirdPartyDispenseProcessorFactory;
            _logger = logger;
        }

        public IExternalDispenseProcessor Load(string file)
        {
            if (string.IsNullOrEmpty(file))
                return null;

            if (!File.Exists(file))
                return null;

            _logger.Info($"External dispense: parse {file}");

            // Any exception while opening or parsing is swallowed, so a file that is not a CaRMA
            // request falls through to the third-party attempt. CaRMA is tried first, so a file
            // that both formats accept is treated as CaRMA.
            try
            {
                using (var stream = File.OpenRead(file))
                {
                    var request = stream.DeserializeXml<CarmaDispenseRequest>();
                    if (request != null)
                    {
                        _logger.Info($"External dispense: load carma dispense request: {file}");
                        return _carmaDispenseProcessorFactory(request);
                    }
                }
            }
            catch (Exception)
            {
                // Ignored
            }

            try
            {
                // A fresh stream is opened because the first attempt consumed and disposed of its
                // own.
                using (var stream = File.OpenRead(file))
                {
                    var request = stream.DeserializeXml<ThirdPartyDispenseRequest>();
                    if (request != null)
                    {
                        _logger.Info($"External dispense: load third party dispense request: {file}");
                        return _thirdPartyDispenseProcessorFactory(request);
                    }
                }
            }
            catch (Exception)
            {
                // Ignored
            }

            _logger.Info($"External dispense: unknown file format {file}");
            return null;
        }
    }
}
