/*
 * Keeps a dialog open while the license is expired. When a LicenseUpdate message reports a
 * non-expired license, it sets IsExpired to false and then raises OnClosed. Cancel raises OnClosed
 * with IsExpired still true, so the handler can tell a renewal apart from a dismissal.
 */
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces;
using GalaSoft.MvvmLight;
using JetBrains.Annotations;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Dialogs
{
    [UsedImplicitly]
    public class LicenseExpiredDialogViewModel : ViewModelBase, ICancellable
    {
        private readonly IMessengerService _messengerService;

        #region Factory

        public delegate LicenseExpiredDialogViewModel Factory();

        #endregion

        public LicenseExpiredDialogViewModel(IMessengerService messengerService)
        {
            _messengerService = messengerService;
            _messengerService.Register<LicenseUpdate>(this, OnLicenseUpdated);
        }

        public bool IsExpired { get; private set; } = true;

        #region Close handling

        public event DialogCommandDelegate OnClosed;

        /// <summary>
        /// Updates that are still expired are ignored, so the dialog stays open.
        /// </summary>
        private void OnLicenseUpdated(LicenseUpdate license)
        {
            if (!license.IsExpired)
            {
                IsExpired = false;
                OnClosed?.Invoke(this, null);
            }
        }

        public void Cancel()
        {
            OnClosed?.Invoke(this, null);
        }

        #endregion
    }
}
