using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Models.Shared.Basepaints
{
    /// <summary>
    /// Contains a basepaint canister object, the cansize description, and the basepaints related to that cansize
    /// </summary>
    public class CansizeWithBasePaints
    {
       /// <summary>
       ///     Gets or Sets the ProductBasepaintPlusCansizeObject
       /// </summary>
        public ProductBasepaintCansize CanSize { get; set; }

        /// <summary>
        ///     Gets or Sets the CanSizeDescription
        /// </summary>
        public string CanSizeDescription { get; set; }

        /// <summary>
        ///     Gets or Sets the Comma seperated Basepaints related to this cansize
        /// </summary>
        public string BasePaints { get; set; }
    }
}
