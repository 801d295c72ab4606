/*
 * Adds profile brands that are not yet in the main database and refreshes the display order of
 * those that are, with one save at the end. Brands are matched by BrandId against a list loaded
 * before the loop. Brands with an id of zero or less are ignored.
 */
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Updates
{
    public static class SyncBrands
    {
        public static void Process(MainDbContext mainDb, Profile profile)
        {
            var existingBrands = mainDb.CfgBrands.ToList();

            foreach (var brand in profile.Brands)
            {
                if (brand.BrandId <= 0)
                {
                    continue;
                }

                var dbBrand = existingBrands.FirstOrDefault(e => e.BrandId == brand.BrandId);

                if (dbBrand == null)
                {
                    // Only new brands take the profile's name, sanitized database name and flags,
                    // and they are marked V2.
                    dbBrand = new CfgBrand
                    {
                        BrandId = brand.BrandId,
                        BrandName = brand.BrandName,
                        DatabaseName = brand.DatabaseName.SanitizeBrandDatabaseName(),
                        BrandValid = brand.BrandValid,
                        DefaultBrand = brand.DefaultBrand,
                        ColorIndication = brand.ColorIndication,
                        UserLevel = brand.UserLevel,
                        CreateColorDisabled = brand.CreateColorDisabled,
                        V2 = true,
                        DisplayOrder = GetDisplayOrder(brand)
                    };

                    mainDb.CfgBrands.Add(dbBrand);

                    continue;
                }
                
                // For an existing brand only DisplayOrder is overwritten; its other fields keep
                // their database values.
                dbBrand.DisplayOrder = GetDisplayOrder(brand);
            }

            mainDb.SaveChanges();
        }

        /// <summary>
        /// A converted order of 0 becomes null, so zero and absent mean the same. Any other result,
        /// null included, is returned as converted.
        /// </summary>
        private static int? GetDisplayOrder(Brand brand)
            => brand.DisplayOrder.ToNullableInt() == 0 ? (int?) null : brand.DisplayOrder.ToNullableInt();
    }
}
