namespace JaltaVan.Mix2WinNext.Services.Advertisements
{
    using System;

    /// <summary>
    /// Defines a manager that stores the promotion(s) received from the CRM
    /// </summary>
    public interface IPromotionManager : IDisposable
    {
        /// <summary>
        /// Returns the currently active promotion.
        /// </summary>
        PromotionSchedule GetActivePromotion();
    }
}
