/*
 * Exchanges commands and answers with the driver through files named udcp.* in the configured
 * command folder. Initialize clears old files and starts a watcher whose Created events feed
 * OnFileCreated. SendCommand sets Busy and writes udcp.cmd. Between command and result, a
 * udcp.message raises UdcpMessageReceived. When udcp.result arrives, it clears Busy and raises
 * UdcpResultReceived. Only creations are handled, so udcp.busy and the files this class writes
 * itself pass through OnFileCreated without effect.
 */
using System;
using System.IO;
using System.Threading;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.EventArgs;
using SharpConfig;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    /// <summary>
    /// Talks to the dispenser driver through files in its command folder: the client writes udcp.cmd, udcp.reply and
    /// udcp.abort; the driver answers with udcp.busy while it works, udcp.message when it asks something and
    /// udcp.result (an INI file) when the command is done.
    /// </summary>
    public class UdcpCommandService : IUdcpCommandService
    {
        private const string FileName = "udcp";
        private readonly string _logCategory = LogCategory.UDCP.ToString();
        private readonly IUdcpConfig _config;
        private readonly IFileWatcherFactory _fileWatcherFactory;
        private readonly ICanisterColorantService _canisterColorantService;
        private readonly IProcesses _processes;
        private readonly ILogger _logger;
        private IFileWatcher _fileWatcher;
        /// <summary>
        /// Backing field for Busy, so the setter can compare old and new values.
        /// </summary>
        private bool _busy;

        public UdcpCommandService(IUdcpConfig config, IFileWatcherFactory fileWatcherFactory, ICanisterColorantService canisterColorantService, IProcesses processes, ILogger logger)
        {
            _config = config;
            _fileWatcherFactory = fileWatcherFactory;
            _canisterColorantService = canisterColorantService;
            _processes = processes;
            _logger = logger;
        }

        public event EventHandler<UdcpBusyChangedEventArgs> BusyChanged;

        public event EventHandler<UdcpMessageReceivedEventArgs> UdcpMessageReceived;

        public event EventHandler<UdcpResultReceivedEventArgs> UdcpResultReceived;

        public bool Busy
        {
            get => _busy;
            private set
            {
                // Only a real change raises BusyChanged, so sending a command while already busy
                // raises nothing.
                if (_busy != value)
                {
                    _busy = value;
                    BusyChanged?.Invoke(this, new UdcpBusyChangedEventArgs(value));
                }
            }
        }

        public IUdcpResult LastUdcpResultReceived { get; private set; }

        public IUdcpMessage LastUdcpMessageReceived { get; private set; }

        public void Initialize()
        {
            // Leftover files from an earlier run are removed first, so the snapshot the watcher
            // takes on becoming active starts from an empty folder.
            CleanUpCommandFiles();
            // The filter matches every file named udcp with any extension, including the cmd,
            // reply and abort files written here.
            _fileWatcher = _fileWatcherFactory.Create(_config.UdcpDriverCommandFolder, $"{FileName}.*");
            _fileWatcher.Created += OnFileCreated;
            _fileWatcher.Active = true;
        }

        public void SignalBusy()
        {
            // Marks the service busy without sending anything, so UdcpService refuses commands
            // until a result clears the flag.
            Busy = true;
        }

        public void SendCommand(string command)
        {
            _logger?.Info($"Command: {command}", _logCategory);
            // Busy is set before the file is written, so a result that arrives very quickly cannot
            // be followed by a late switch back to true.
            Busy = true;
            WriteFile(UdcpFileType.cmd, command);

            if (_config.IsV18UdcpSimulatorActive)
            {
                // The V18 simulator is launched for each command, only after udcp.cmd is in place;
                // the outcome of the start is not checked.
                _processes.StartProcess(_config.UdcpDriver);
            }
        }

        public void SendReply(IUdcpReply reply)
        {
            WriteFile(UdcpFileType.reply, reply.ToString());
        }

        public void SignalAbort()
        {
            // The abort file is written with no content.
            WriteFile(UdcpFileType.abort, string.Empty);
        }

        public void CleanUpCommandFiles()
        {
            // Deletes every udcp.* file in the folder, whichever side wrote it.
            foreach (var file in Directory.GetFiles(_config.UdcpDriverCommandFolder, $"{FileName}.*"))
            {
                File.Delete(file);
            }
        }

        public void Dispose()
        {
            if (_fileWatcher != null)
            {
                // The watcher is deactivated first, so its timer schedules no further polls, and
                // then the handler is detached.
                _fileWatcher.Active = false;
                _fileWatcher.Created -= OnFileCreated;
                (_fileWatcher as IDisposable)?.Dispose();
            }
        }

        private string PathOf(UdcpFileType fileType)
        {
            return Path.Combine(_config.UdcpDriverCommandFolder, $"{FileName}.{fileType}");
        }

        /// <summary>
        /// Writes the file in the temp folder first and moves it into the command folder, so the driver never reads half a file.
        /// </summary>
        private void WriteFile(UdcpFileType fileType, string content)
        {
            // A new GUID name per write, so two writes never share a temp file.
            var temp = Path.Combine(_config.UdcpDriverTempFolder, Guid.NewGuid().ToString("N"));
            File.WriteAllText(temp, content);
            // File.Move throws when the target exists, so an older file of the same type is
            // deleted first. File.Delete does nothing when there is none.
            File.Delete(PathOf(fileType));
            File.Move(temp, PathOf(fileType));
        }

        private Configuration ReadAndDelete(string file)
        {
            // Attempts 0 to 9 retry after 50 ms on an IOException, for example while the file is
            // still held open, which means about 500 ms of waiting in all. On attempt 10 the
            // exception passes on to OnFileCreated, which logs it. Deleting after a successful
            // read lets the watcher, which forgets entries whose file is gone, report the next
            // file of the same name as new.
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    var config = Configuration.LoadFromFile(file);
                    File.Delete(file);
                    return config;
                }
                catch (IOException) when (attempt < 10)
                {
                    Thread.Sleep(50);
                }
            }
        }

        private void OnFileCreated(object sender, FileWatcherEventArgs e)
        {
            try
            {
                // The comparison ignores case, as the watcher's own file set does. The watcher
                // reports paths built from the same folder setting, so they line up with PathOf.
                if (string.Equals(e.File, PathOf(UdcpFileType.result), StringComparison.OrdinalIgnoreCase))
                {
                    // The result is parsed together with the canister colorant mapping as it
                    // stands at this moment.
                    LastUdcpResultReceived = new UdcpResult(ReadAndDelete(e.File), _canisterColorantService.GetCanisterColorants());
                    _logger?.Info($"Result: {LastUdcpResultReceived.ResultCode}", _logCategory);
                    // Busy is cleared before UdcpResultReceived is raised, so a handler that sends
                    // the next command at once is not refused as busy.
                    Busy = false;
                    UdcpResultReceived?.Invoke(this, new UdcpResultReceivedEventArgs(LastUdcpResultReceived));
                }
                else if (string.Equals(e.File, PathOf(UdcpFileType.message), StringComparison.OrdinalIgnoreCase))
                {
                    LastUdcpMessageReceived = new UdcpMessage(ReadAndDelete(e.File));
                    _logger?.Info($"Message: {LastUdcpMessageReceived}", _logCategory);
                    // No Busy change here: the driver is still working on the command while it
                    // asks.
                    UdcpMessageReceived?.Invoke(this, new UdcpMessageReceivedEventArgs(LastUdcpMessageReceived));
                }
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is FormatException)
            {
                // A file that cannot be read or parsed is only logged. Busy and the last result
                // keep their values, and no event is raised.
                _logger?.LogError(ex, $"Unable to read {e.File}");
            }
        }
    }
}
