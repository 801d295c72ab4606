using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    /// <summary>
    /// Watches a folder for files matching a filter that appear (or are written anew) or disappear, by looking every 100 ms.
    /// </summary>
    public class FileWatcher : IFileWatcher, IDisposable
    {
        /// <summary>
        /// Milliseconds between scans. The timer fires once and Poll arms it again, so scans never
        /// overlap.
        /// </summary>
        private const int Interval = 100;
        private readonly string _folderName;
        private readonly string _filter;
        private readonly Timer _timer;
        private HashSet<string> _files = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private bool _active;

        public FileWatcher(string folderName, string filter)
        {
            _folderName = folderName;
            _filter = filter;
            // The timer starts unarmed, so nothing is polled until Active is set to true.
            _timer = new Timer(_ => Poll());
        }

        public event EventHandler<FileWatcherEventArgs> Created;

        public event EventHandler<FileWatcherEventArgs> Deleted;

        public bool Active
        {
            get => _active;
            set
            {
                _active = value;
                if (value)
                {
                    // Files already present on activation form the baseline and raise no Created.
                    _files = new HashSet<string>(ListFiles(), StringComparer.OrdinalIgnoreCase);
                }

                // The period is infinite, so the timer fires once. Poll arms it again while the
                // watcher is active.
                _timer.Change(value ? Interval : Timeout.Infinite, Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            // Clearing the flag stops Poll from arming the timer again. A scan already running can
            // still raise its events.
            _active = false;
            _timer.Dispose();
        }

        /// <summary>
        /// Lists the files as name and time written, so a file written anew under the same name counts as created.
        /// </summary>
        private IEnumerable<string> ListFiles()
        {
            // A missing folder lists as empty, so every file known before is reported deleted.
            return Directory.Exists(_folderName)
                ? Directory.GetFiles(_folderName, _filter).Select(f => $"{f}|{File.GetLastWriteTimeUtc(f).Ticks}")
                : new string[0];
        }

        private static string NameOf(string entry)
        {
            // Cuts at the last '|' because the ticks never contain one, and the path keeps any '|'
            // of its own.
            return entry.Substring(0, entry.LastIndexOf('|'));
        }

        private void Poll()
        {
            var files = new HashSet<string>(ListFiles(), StringComparer.OrdinalIgnoreCase);
            var created = files.Where(f => !_files.Contains(f)).Select(NameOf).ToList();
            // Matches by name only, so a file rewritten under the same name raises Created but not
            // Deleted.
            var deleted = _files.Select(NameOf).Where(f => !files.Any(e => NameOf(e) == f)).ToList();
            _files = files;

            created.ForEach(f => Created?.Invoke(this, new FileWatcherEventArgs(f)));
            deleted.ForEach(f => Deleted?.Invoke(this, new FileWatcherEventArgs(f)));

            // Files the handlers took away are gone: a new file under the same name is new.
            _files.RemoveWhere(f => !File.Exists(NameOf(f)));

            if (_active)
            {
                _timer.Change(Interval, Timeout.Infinite);
            }
        }
    }
}
