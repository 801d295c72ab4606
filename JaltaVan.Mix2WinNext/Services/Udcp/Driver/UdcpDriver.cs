/*
 * Holds the UDCP configuration and decides from it whether the driver is installed and whether it
 * could be started. Initialize checks the command folder and starts the driver program when
 * needed. GetCommandService then hands out one command service, created on first use and shared by
 * all callers, and Dispose releases it.
 */
using System.IO;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;

namespace JaltaVan.Mix2WinNext.Services.Udcp.Driver
{
    /// <summary>
    /// The dispenser driver as the UDCP configuration names it: its command folder and, when configured, its program.
    /// </summary>
    public class UdcpDriver : IUdcpDriver
    {
        private readonly IUdcpConfig _config;
        private readonly IFileWatcherFactory _fileWatcherFactory;
        private readonly ICanisterColorantService _canisterColorantService;
        private readonly IProcesses _processes;
        private readonly ILogger _logger;
        private IUdcpCommandService _commandService;

        public UdcpDriver(IUdcpConfig config, IFileWatcherFactory fileWatcherFactory, ICanisterColorantService canisterColorantService, IProcesses processes, ILogger logger)
        {
            _config = config;
            _fileWatcherFactory = fileWatcherFactory;
            _canisterColorantService = canisterColorantService;
            _processes = processes;
            _logger = logger;
        }

        /// <summary>
        /// Both a configured folder and that folder on disk are needed. A blank setting gives false
        /// without touching the file system.
        /// </summary>
        public bool Installed => !string.IsNullOrWhiteSpace(_config.UdcpDriverCommandFolder) && Directory.Exists(_config.UdcpDriverCommandFolder);

        public bool Stopped { get; private set; }

        /// <summary>
        /// Starts the driver program when it is configured and not running; the V18 simulator is started per command instead.
        /// </summary>
        public bool Initialize()
        {
            // Without the folder, Stopped keeps its previous value and the caller tells this case
            // apart through Installed.
            if (!Installed)
            {
                _logger?.LogError($"UDCP driver command folder '{_config.UdcpDriverCommandFolder}' not found", LogCategory.UDCP);
                return false;
            }

            // Stopped is true only when all four conditions hold: no V18 simulator, a driver path
            // set, no process of that name running, and the start failing. The checks
            // short-circuit, so with the simulator active or no path configured nothing is started
            // and Initialize returns true. The process name is the file name without extension:
            // C:\Drivers\Disp.exe is looked for as Disp.
            Stopped = !_config.IsV18UdcpSimulatorActive
                      && !string.IsNullOrWhiteSpace(_config.UdcpDriver)
                      && !_processes.IsNamedProcessRunning(Path.GetFileNameWithoutExtension(_config.UdcpDriver))
                      && !_processes.StartProcess(_config.UdcpDriver);

            return !Stopped;
        }

        public IUdcpCommandService GetCommandService()
        {
            // Created once and cached, so every caller gets the same instance, the same watcher
            // and the same events.
            return _commandService ?? (_commandService = new UdcpCommandService(_config, _fileWatcherFactory, _canisterColorantService, _processes, _logger));
        }

        public IUdcpConfig GetUdcpConfig()
        {
            return _config;
        }

        public void Dispose()
        {
            // There is nothing to release when GetCommandService was never called.
            _commandService?.Dispose();
        }
    }
}
