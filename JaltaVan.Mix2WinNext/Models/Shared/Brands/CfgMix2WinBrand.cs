using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Models.Shared.Brands
{
    /// <summary>
    /// Holds the CfgBrand and Mix2WinBrand objects
    /// </summary>
    public class CfgMix2WinBrand
    {
        /// <summary>
        ///  Gets or Sets the Entities CfgBrand.
        /// </summary>
        public CfgBrand CfgBrand { get; set; }

        /// <summary>
        ///  Gets or Sets the Entities Mix2WinBrand.
        /// </summary>
        public Mix2WinBrand Mix2WinBrand { get; set; }
    }
}
