/*
 * Gathers a fixed set of eleven directory watchers and starts them in two phases, chosen for each
 * watcher type by the StartupAttribute on its class. Initialize(false) starts the watchers marked
 * StartupType.Direct, and Initialize(true) starts those marked Delayed, so a caller needs one call
 * per phase. Dispose disposes every watcher in the list, whether or not it was started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.ExternalUpdates.Contracts;
using JaltaVan.Mix2WinNext.ExternalUpdates.DispenseRequests;
using JaltaVan.Mix2WinNext.ExternalUpdates.ExternalResponses;
using JaltaVan.Mix2WinNext.ExternalUpdates.PartialUpdates;
using JaltaVan.Mix2WinNext.ExternalUpdates.Profiles;

namespace JaltaVan.Mix2WinNext.ExternalUpdates
{
    public class DirectoryWatcherService : IDirectoryWatcherService
    {
        private readonly List<DirectoryWatcher> _watchers = new List<DirectoryWatcher>();

        public DirectoryWatcherService(DispenseRequestsWatcher dispenseRequestWatcher,
                                       ExternalDispenseResponseWatcher externalDispenseResponseWatcher,
                                       ProfileWatcher profileWatcher,
                                       BrandOutputFileWatcher brandOutputWatcher,
                                       csigFileWatcher csigWatcher,
                                       pu2FileWatcher pu2Watcher,
                                       puFileWatcher puWatcher,
                                       priFileWatcher priWatcher,
                                       promoFileWatcher promoWatcher,
                                       SubstrateFileWatcher substrateFileWatcher,
                                       xmlFileWatcher xmlWatcher)
        {
            _watchers.Add(dispenseRequestWatcher);
            _watchers.Add(externalDispenseResponseWatcher);
            _watchers.Add(profileWatcher);
            _watchers.Add(brandOutputWatcher);
            _watchers.Add(csigWatcher);
            _watchers.Add(pu2Watcher);
            _watchers.Add(puWatcher);
            _watchers.Add(priWatcher);
            _watchers.Add(promoWatcher);
            _watchers.Add(substrateFileWatcher);
            _watchers.Add(xmlWatcher);
        }

        public void Initialize(bool delayedStart = false)
        {
            var startupType = delayedStart ? StartupType.Delayed : StartupType.Direct;
            // Where is lazy, so GetStartupType runs for each watcher as the loop reaches it. A
            // type without the attribute throws only after the earlier watchers in list order have
            // already started. Calling Initialize twice with the same flag calls Start again on
            // the same watchers.
            var watchersToStart = _watchers.Where(w => this.GetStartupType(w.GetType()) == startupType);
            foreach (var watcher in watchersToStart)
            {
                watcher.Start();
            }
        }

        private StartupType GetStartupType(Type type)
        {
            // With inherit true, an attribute on a base class also counts. AllowMultiple defaults
            // to false, so there is at most one attribute to take.
            var startupAttribute = type.GetCustomAttributes(typeof(StartupAttribute), true).FirstOrDefault() as StartupAttribute;
            if (startupAttribute == null)
            {
                throw new NotImplementedException($"{type} does not have a Startup attribute.");
            }

            return startupAttribute.StartupType;
        }

        public void Dispose()
        {
            // Watchers that were never started are disposed too.
            foreach (var watcher in _watchers)
            {
                watcher.Dispose();
            }
        }
    }

    /// <summary>
    /// Inherited = true lets a subclass of a marked watcher keep that watcher's startup phase.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    internal class StartupAttribute : Attribute
    {
        public StartupAttribute(StartupType startupType)
        {
            this.StartupType = startupType;
        }

        public StartupType StartupType { get; }
    }
}
