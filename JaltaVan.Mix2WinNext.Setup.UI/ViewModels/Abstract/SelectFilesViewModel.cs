/*
 * Base for installer pages that list files from a folder. Subclasses supply the folder, the search
 * pattern, a filter and the trigger to fire when nothing is found. Load resolves the folder under
 * the original source folder when one is set, and fills Files with the filtered matches. When
 * nothing is listed, it fires the empty-list trigger on the state machine so the wizard moves on.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Setup.UI.Enums;
using JaltaVan.Mix2WinNext.Setup.UI.Extensions;
using JaltaVan.Mix2WinNext.Setup.UI.Model;
using Stateless;

namespace JaltaVan.Mix2WinNext.Setup.UI.ViewModels.Abstract
{
    public abstract class SelectFilesViewModel : InstallerViewModel
    {
        protected readonly ILogger Logger;

        protected abstract string Folder { get; }
        protected abstract string Filter { get; }
        protected abstract InstallerTriggers AppliedWhenListIsEmpty { get; }

        protected abstract IEnumerable<FileListItem> WhereAllowed(IEnumerable<FileListItem> foundFiles);

        protected SelectFilesViewModel(StateMachine<InstallerStates, InstallerTriggers> stateMachine, ILogger logger)
            : base(stateMachine)
        {
            Logger = logger;
            Files = new ObservableCollection<FileListItem>();
        }

        public ObservableCollection<FileListItem> Files { get; private set; }

        public void Load()
        {
            var directory = Folder;
            if (!string.IsNullOrEmpty(InstallerBootstrapper.OriginalSourceFolder))
            {
                // Path.Combine returns Folder unchanged when Folder is itself a rooted path.
                directory = Path.Combine(InstallerBootstrapper.OriginalSourceFolder, Folder);
            }

            if (Directory.Exists(directory))
            {
                Logger.Info($"Searching {Filter} files in {directory}");

                var foundFiles = Directory.EnumerateFiles(directory, Filter).Select((f) => new FileListItem { Name = f });
                // Files is replaced by a new collection rather than refilled, which is why the
                // property change is raised by hand.
                Files = WhereAllowed(foundFiles).ToObservableCollection();
                RaisePropertyChanged(nameof(Files));
            }

            // Also reached when the directory is missing; Files then keeps its earlier contents,
            // which are empty on a first load.
            if (!Files.Any())
            {
                Logger.Info($"Didn't find any {Filter} files in {directory}, stepping to {AppliedWhenListIsEmpty}");
                // Returns right after firing, so the listing below runs only when files were
                // found.
                StateMachine.Fire(AppliedWhenListIsEmpty);
                return;
            }

            foreach (var item in Files)
            {
                Logger.Info($" - {item.Name}");
            }
        }
    }
}
