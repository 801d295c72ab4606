/*
 * Sets the top menu and exposes messenger and localization services as settable properties, so
 * they can be assigned after construction.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.TopMenu
{
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    public interface ITopMenuService
    {
        void SetTopMenu(TopMenu topmenu);
        IMessengerService MessengerService { get; set; } 
        ILocalizationService LocalizationService  { get; set; }    
    }
}
