namespace JaltaVan.Mix2WinNext.Services.TopMenu
{
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Contracts.TopMenu;

    /// <summary>
    /// Hands the menu of the current view to the top menu bar, which listens for it through the messenger.
    /// </summary>
    public class TopMenuService : ITopMenuService
    {
        /// <summary>
        /// Neither service is null-checked here, so a null messenger only fails when SetTopMenu is
        /// called.
        /// </summary>
        public TopMenuService(IMessengerService messengerService, ILocalizationService localizationService)
        {
            this.MessengerService = messengerService;
            this.LocalizationService = localizationService;
        }

        public IMessengerService MessengerService { get; set; }

        public ILocalizationService LocalizationService { get; set; }

        public void SetTopMenu(Contracts.TopMenu.TopMenu topmenu)
        {
            // The menu object itself is the message, so the menu bar must subscribe to the TopMenu
            // type to receive it.
            this.MessengerService.Send(topmenu);
        }
    }
}
