namespace JaltaVan.Mix2WinNext.Services.Advertisements
{
    using JaltaVan.Mix2WinNext.Services.Contracts.Advertisements;

    /// <summary>
    /// Shows the advertisements of the running promotion one after the other: each until it has ended.
    /// </summary>
    public class AdvertisementService : IAdvertisementService
    {
        private readonly IPromotionManager _promotionManager;
        private Advertisement _current;

        public AdvertisementService(IPromotionManager promotionManager)
        {
            this._promotionManager = promotionManager;
        }

        public IAdvertisement GetCurrentAdvertisement()
        {
            // Asks the promotion manager for the next advertisement only when there is none or the
            // current one has ended. A null result is kept, so the next call asks again.
            if (this._current == null || this._current.HasEnded())
            {
                this._current = this._promotionManager.GetActivePromotion()?.Process();
            }

            return this._current;
        }
    }
}
