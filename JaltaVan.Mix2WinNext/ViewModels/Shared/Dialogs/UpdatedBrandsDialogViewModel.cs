/*
 * Extends the message-box view model to list brand output operations. It keeps one BrandUpdates
 * entry per brand name, matched case-insensitively, and replaces that entry as new outcomes arrive
 * through the messenger. An entry whose Succeeded is null counts as in progress. While any entry
 * is in progress the dialog offers no buttons; once all have finished, only OK is offered.
 * CheckAvailableBrandUpdates seeds entries from the service's running operations. It also applies
 * ready database replacements on a background task when no update is in progress.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JetBrains.Annotations;
using JaltaVan.Mix2WinNext.Services.Models;
using System.Collections.ObjectModel;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Services.Messages;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Dialogs
{
    [UsedImplicitly]
    public class UpdatedBrandsDialogViewModel : DialogViewModel
    {
        private readonly IMessengerService _messengerService;
        private readonly IBrandOutputService _brandOutputService;

        #region Factory

        public delegate UpdatedBrandsDialogViewModel Factory();

        #endregion

        public UpdatedBrandsDialogViewModel(ILocalizationService localizationService, 
                                            IMessengerService messengerService,
                                            IBrandOutputService brandOutputService)
            : base(localizationService)
        {
            _messengerService = messengerService;
            _brandOutputService = brandOutputService;

            Title = localizationService.Translate(Translations.ADDORUPDATEBRAND);

            BrandUpdates = new ObservableCollection<BrandOutputOperationOutcome>();
            _messengerService.Register<Services.Models.BrandOutputOperationOutcome>(this, AddOrUpdateBrandUpdate);
            // The ready-to-apply message only triggers a recheck; its content is ignored.
            _messengerService.Register<BrandOperationReadyToBeAppliedMessage>(this, (wbom) => CheckAvailableBrandUpdates());

            CheckAvailableBrandUpdates();
        }

        public ObservableCollection<BrandOutputOperationOutcome> BrandUpdates { get; }

        public bool IsBrandUpdateInProgress => BrandUpdates.Any(o => o.Succeeded == null);

        private void CheckAvailableBrandUpdates()
        {
            foreach(var brandUpdate in _brandOutputService.GetRunningBrandOutputOperations())
            {
                AddOrUpdateBrandUpdate(new BrandOutputOperationOutcome(brandUpdate, succeeded: null));
            }

            // Runs off the caller's thread. After replacing the databases it calls
            // CheckAvailableBrandUpdates again, which starts another task. This repeats only while
            // the service keeps reporting ready updates with none in progress.
            Task.Run(() =>
            {
                if(_brandOutputService.AnyBrandUpdatesReadyToBeApplied() && !_brandOutputService.AnyBrandUpdateInProgress())
                {
                    _brandOutputService.ReplaceUpdatedDatabases();
                    CheckAvailableBrandUpdates();
                }
            });
        }

        private void AddOrUpdateBrandUpdate(BrandOutputOperationOutcome brandUpdate)
        {
            // Marshals to the UI thread because the collection is bound to the view, and this
            // method is also reached from the background task in CheckAvailableBrandUpdates.
            Execute.OnUIThread(() =>
            {
                var existingUpdate = BrandUpdates.FirstOrDefault(o => o.RunningBrandOutputOperation.Mix2WinBrandName.Equals(brandUpdate.RunningBrandOutputOperation.Mix2WinBrandName, StringComparison.OrdinalIgnoreCase));

                if(existingUpdate == null)
                {
                    BrandUpdates.Add(brandUpdate);
                }
                else
                {
                    int index = BrandUpdates.IndexOf(existingUpdate);
                    if(index >= 0)
                    {
                        // Replaces the entry by index rather than mutating it, so the collection
                        // reports a replace change for that item.
                        BrandUpdates[index] = brandUpdate;
                    }
                }

                // Setting MessageBoxButtons also re-raises the command notifications, so OK
                // appears only once every entry has a non-null Succeeded.
                MessageBoxButtons = IsBrandUpdateInProgress ? MessageBoxButtons.None : MessageBoxButtons.Ok;

                RaisePropertyChanged(nameof(IsBrandUpdateInProgress));
            });
        }
    }
}
