/*
 * Pairs delivery data with an aggregated amount in liters. The constructor sets only the color
 * fields inherited from Delivery plus the read-only AmountInLiters.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts.Models.Deliveries
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Contains aggregated <see cref="Delivery"/> information.
    /// </summary>
    /// <seealso cref="JaltaVan.Mix2WinNext.Entities.User.Delivery" />
    public class DeliveryWithAmount : Delivery
    {
        /// <summary>
        /// Delivery's parameterless constructor runs before this body.
        /// </summary>
        public DeliveryWithAmount(
            int colorId,
            int colorCollectionId,
            string colorName,
            string colorNumberOne,
            string colorNumberTwo,
            double amountInLiters)
        {
            this.ColorId = colorId;
            this.ColorCollectionId = colorCollectionId;
            this.ColorName = colorName;
            // The number arguments map to ColorNumber1 and ColorNumber2 in the same order.
            this.ColorNumber1 = colorNumberOne;
            this.ColorNumber2 = colorNumberTwo;
            this.AmountInLiters = amountInLiters;
        }

        /// <summary>
        /// Gets the amount in liters.
        /// </summary>
        public double AmountInLiters { get; }
    }
}
