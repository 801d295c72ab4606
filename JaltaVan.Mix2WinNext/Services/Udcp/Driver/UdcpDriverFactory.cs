/*
 * Builds a driver around one of two configurations. Normally it uses the regular UDCP
 * configuration. In training mode it uses a subclass of it that points at the simulator
 * executable. Either way, the driver receives the shared watcher factory, canister colorant
 * service, process helper and logger.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;

namespace JaltaVan.Mix2WinNext.Services.Udcp.Driver
{
    /// <summary>
    /// Creates the dispenser driver: the configured one, or in training mode the V18 simulator family.
    /// </summary>
    public class UdcpDriverFactory
    {
        private readonly ILogger _logger;
        private readonly IFileSystem _fileSystem;
        private readonly IFileWatcherFactory _fileWatcherFactory;
        private readonly ICanisterColorantService _canisterColorantService;
        private readonly IProcesses _processes;

        public UdcpDriverFactory(ILogger logger, IFileSystem fileSystem, IFileWatcherFactory fileWatcherFactory, ICanisterColorantService canisterColorantService, IProcesses processes)
        {
            _logger = logger;
            _fileSystem = fileSystem;
            _fileWatcherFactory = fileWatcherFactory;
            _canisterColorantService = canisterColorantService;
            _processes = processes;
        }

        public IUdcpDriver Create(bool trainingMode)
        {
            // Both configurations take the same logger and file system, so only the overridden
            // values differ between them.
            var config = trainingMode ? new TrainingModeUdcpConfig(_logger, _fileSystem) : new UdcpConfig(_logger, _fileSystem);
            return new UdcpDriver(config, _fileWatcherFactory, _canisterColorantService, _processes, _logger);
        }

        /// <summary>
        /// The UDCP configuration with the V18 simulator driver (family 8000) in place of the dispenser.
        /// </summary>
        private class TrainingModeUdcpConfig : UdcpConfig
        {
            public TrainingModeUdcpConfig(ILogger logger, IFileSystem fileSystem)
                : base(logger, fileSystem)
            {
                // These assignments run after the base constructor, so they replace whatever
                // driver path and family code it set. The simulator executable is expected in the
                // application's base directory.
                UdcpDriver = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mix2WinNextUDCPSimDriver.exe");
                UdcpDispenserFamilyCode = 8000;
            }
        }
    }
}
