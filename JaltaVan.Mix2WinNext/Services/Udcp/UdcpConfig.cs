/*
 * Loads UDCP server and client settings once at construction and exposes them as properties.
 * Initialize makes sure the temp folder exists and reads values from the registry, or from
 * application settings when no key is found. It then creates the driver command folder if one is
 * configured and logs every value. The registry read tries the 32-bit view first and the 64-bit
 * view second, and logs a warning whenever values come from the 64-bit view. Manufacturer and
 * IsV18UdcpSimulatorActive are worked out from the loaded family code and driver path on each
 * read.
 */
using System;
using System.IO;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Enums;
using System.IO.Abstractions;

using Microsoft.Win32;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public class UdcpConfig : IUdcpConfig
    {
        /// <summary>
        /// Computed once so every log call in this class uses the same UDCP category text.
        /// </summary>
        private readonly string _logCategory = LogCategory.UDCP.ToString();
        private readonly ILogger _logger;
        private readonly IFileSystem _fileSystem;
        private const string UdcpRegistrySubKey = "UDCP";

        //We need this constant because if we use the REAL driver
        //we just give it a CommandFolder but if we use the simulator
        //we actually execute the simulator with the command folder
        //as argument.In other words.If we use the simulator we have 
        //to execute an exe for each font call
        private const string V18UdcpSimulatorDriverExe = "Mix2WinNextUDCPSimDriver.exe";
        
        public UdcpConfig(ILogger logger, IFileSystem fileSystem)
        {
            _logger = logger;
            _fileSystem = fileSystem;

            // Runs in the constructor, so all properties are filled before the instance is handed
            // out; calling Initialize again rereads and overwrites them.
            Initialize();
        }

        /// <summary>
        /// Set to true at the end of Initialize even when the registry read logged an error,
        /// because those exceptions are caught inside GetUDCPConfigFromRegistry.
        /// </summary>
        public bool Initialized { get; private set; }

        public string UdcpServer { get; private set; }

        public string UdcpServerUdcpVersion { get; protected set; }

        public string UdcpDriver { get; protected set; }

        public string UdcpClientUdcpVersion { get; protected set; }

        public int UdcpDispenserFamilyCode { get; protected set; }

        public string UdcpDriverCommandFolder { get; private set; }

        public int UdcpActiveVersion { get; private set; }

        public string UdcpDriverTempFolder { get; private set; }
        
        /// <summary>
        /// True only when the driver path ends with the simulator executable name; a null
        /// UdcpDriver yields false instead of throwing.
        /// </summary>
        public bool IsV18UdcpSimulatorActive => UdcpDriver?.EndsWithIgnoreCase(V18UdcpSimulatorDriverExe) ?? false;

        public void Initialize()
        {
            _logger?.Log(LogLevel.Info, nameof(Initialize), _logCategory);

            // The system temp path serves as the driver temp folder and is created if it does not
            // exist yet.
            UdcpDriverTempFolder = Path.GetTempPath();
            if (!_fileSystem.Directory.Exists(UdcpDriverTempFolder))
            {
                _fileSystem.SafeCreateDirectory(UdcpDriverTempFolder);
            }
                       
            // Must run before the command folder check below, which depends on the
            // UdcpDriverCommandFolder value loaded here.
            GetUDCPConfigFromRegistry();

            // An empty or whitespace command folder is skipped, so no folder is created when no
            // CommandPath is configured; a failed creation is only logged and Initialize carries
            // on.
            if (!string.IsNullOrWhiteSpace(UdcpDriverCommandFolder) && !Directory.Exists(UdcpDriverCommandFolder))
            {
                _logger?.Log(LogLevel.Info, $"create driver command folder {UdcpDriverCommandFolder}", _logCategory);
                var result = _fileSystem.SafeCreateDirectory(UdcpDriverCommandFolder);

                if (!result)
                {
                    _logger?.LogError(
                        $"Something went wrong while creating UDCP driver command folder {UdcpDriverCommandFolder}",
                        LogCategory.UDCP.ToString());
                }
            }

            Initialized = true;

            _logger?.Info($"Server          : {UdcpServer}", _logCategory);
            _logger?.Info($"Server version  : {UdcpServerUdcpVersion}", _logCategory);
            _logger?.Info($"Driver          : {UdcpDriver}", _logCategory);
            _logger?.Info($"Client version  : {UdcpClientUdcpVersion}", _logCategory);
            _logger?.Info($"Command folder  : {UdcpDriverCommandFolder}", _logCategory);
            _logger?.Info($"Dispenser Family: {UdcpDispenserFamilyCode}", _logCategory);
            _logger?.Info($"Active version  : {UdcpActiveVersion}", _logCategory);
        }

        /// <summary>
        /// Maps the dispenser family code by bands of 1000, each manufacturer taking two bands with
        /// the 18 variant first and Cf second. For example, 2500 gives GraccoUdcp18 and 3500 gives
        /// GraccoUdcpCf. The first band starts at 1, so a code of 0 or below, or one of 9000 and
        /// above, falls through to SimulatorCf.
        /// </summary>
        public Manufacturer Manufacturer
        {
            get
            {
                if (UdcpDispenserFamilyCode > 0 && UdcpDispenserFamilyCode < 1000)
                {
                    return Manufacturer.FifeUdcp18;
                }

                if (UdcpDispenserFamilyCode >= 1000 && UdcpDispenserFamilyCode < 2000)
                {
                    return Manufacturer.FifeUdcpCf;
                }

                if (UdcpDispenserFamilyCode >= 2000 && UdcpDispenserFamilyCode < 3000)
                {
                    return Manufacturer.GraccoUdcp18;
                }

                if (UdcpDispenserFamilyCode >= 3000 && UdcpDispenserFamilyCode < 4000)
                {
                    return Manufacturer.GraccoUdcpCf;
                }

                if (UdcpDispenserFamilyCode >= 4000 && UdcpDispenserFamilyCode < 5000)
                {
                    return Manufacturer.WernerAndPfleidererUdcp18;
                }

                if (UdcpDispenserFamilyCode >= 5000 && UdcpDispenserFamilyCode < 6000)
                {
                    return Manufacturer.WernerAndPfleidererUdcpCf;
                }

                if (UdcpDispenserFamilyCode >= 6000 && UdcpDispenserFamilyCode < 7000)
                {
                    return Manufacturer.ValsparUdcp18;
                }

                if (UdcpDispenserFamilyCode >= 7000 && UdcpDispenserFamilyCode < 8000)
                {
                    return Manufacturer.ValsparUdcpCf;
                }

                if (UdcpDispenserFamilyCode >= 8000 && UdcpDispenserFamilyCode < 9000)
                {
                    return Manufacturer.Simulator18;
                }

                return Manufacturer.SimulatorCf;
            }
        }


        /// <summary>
        /// Values found in the 32-bit key are kept. Only a SecurityException or
        /// InvalidOperationException is caught and logged; in that case no settings fallback
        /// happens and the properties keep whatever was set before the failure.
        /// </summary>
        private void GetUDCPConfigFromRegistry()
        {
            try
            {
                RegistryKey registryKey;
                if (RegistryViewExtensions.TryGetSoftwareRegistryKey(RegistryView.Registry32,
                    UdcpRegistrySubKey, out registryKey, false))
                {
                    using (registryKey)
                    {
                        SetUDCPServerConfig(registryKey);
                        SetUDCPClientConfig(registryKey);

                        // Server values stay from the 32-bit key; only when its Driver is empty on
                        // a 64-bit OS are all four client values replaced as a group by those in
                        // the 64-bit key.
                        if (Environment.Is64BitOperatingSystem && string.IsNullOrWhiteSpace(UdcpDriver)
                            && RegistryViewExtensions.TryGetSoftwareRegistryKey(RegistryView.Registry64,
                            UdcpRegistrySubKey, out var registryKey64, true))
                        {
                            using (registryKey64)
                            {
                                _logger?.Warn($"client config found in the wrong location: {registryKey64.Name}",
                                        _logCategory);

                                SetUDCPClientConfig(registryKey64);
                            }
                        }
                    }
                }
                else if (Environment.Is64BitOperatingSystem && RegistryViewExtensions.TryGetSoftwareRegistryKey(RegistryView.Registry64,
                    UdcpRegistrySubKey, out var registryKey64, true))
                {
                    using (registryKey64)
                    {
                        _logger?.Warn($"server and client config found in the wrong location: {registryKey64.Name}",
                            _logCategory);

                        SetUDCPServerConfig(registryKey64);
                        SetUDCPClientConfig(registryKey64);
                    }
                }
                else
                {
                    {
                        _logger?.Warn("Unable to open UDCP registry key.",
                            _logCategory);
                    }

                    // Application settings are read only when neither registry view yields the
                    // key, or when the 32-bit key is missing on a 32-bit OS.
                    SetUDCPConfigFromSettings();
                }
            }
            catch (System.Security.SecurityException)
            {
                _logger?.LogError("UdcpConfig.cs: Access denied to read from registry HKLM UDCP",
                    _logCategory);
            }
            catch (InvalidOperationException e)
            {
                _logger?.LogError($"UdcpConfig.cs: Something went wrong when we tried to interact with the registry: {e.Message}",
                    _logCategory);
            }
        }

        /// <summary>
        /// Where the registry has no UDCP key, its values come from the application settings "UDCP.&lt;value name&gt;".
        /// </summary>
        private void SetUDCPConfigFromSettings()
        {
            var settings = System.Configuration.ConfigurationManager.AppSettings;
            UdcpServer = settings["UDCP.Server"] ?? string.Empty;
            UdcpServerUdcpVersion = settings["UDCP.ServerUDCPVersion"] ?? string.Empty;
            // When ToNullableInt gives null, ActiveVersion and DispenserFamily default to 0, and
            // missing strings default to empty, matching the defaults used for registry reads.
            UdcpActiveVersion = settings["UDCP.ActiveVersion"].ToNullableInt() ?? 0;
            UdcpDriver = settings["UDCP.Driver"] ?? string.Empty;
            UdcpClientUdcpVersion = settings["UDCP.ClientUDCPVersion"] ?? string.Empty;
            UdcpDriverCommandFolder = settings["UDCP.CommandPath"] ?? string.Empty;
            UdcpDispenserFamilyCode = settings["UDCP.DispenserFamily"].ToNullableInt() ?? 0;
        }

        /// <summary>
        /// Reads Server, ServerUDCPVersion and ActiveVersion, passing empty string and 0 as the
        /// defaults for absent values.
        /// </summary>
        private void SetUDCPServerConfig(RegistryKey key)
        {
            UdcpServer = key.GetString("Server", string.Empty);
            UdcpServerUdcpVersion = key.GetString("ServerUDCPVersion", string.Empty);
            UdcpActiveVersion = key.GetInt("ActiveVersion", 0);
        }

        /// <summary>
        /// Driver, ClientUDCPVersion, CommandPath and DispenserFamily are always set together, so a
        /// later call with another key replaces all four.
        /// </summary>
        private void SetUDCPClientConfig(RegistryKey key)
        {
            UdcpDriver = key.GetString("Driver", string.Empty);
            UdcpClientUdcpVersion = key.GetString("ClientUDCPVersion", string.Empty);
            UdcpDriverCommandFolder = key.GetString("CommandPath", string.Empty);
            UdcpDispenserFamilyCode = key.GetInt("DispenserFamily", 0);
        }
    }
}
