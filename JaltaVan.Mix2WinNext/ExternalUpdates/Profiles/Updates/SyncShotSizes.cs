/*
 * Upserts profile shot sizes by ShotsizeId. Missing rows are added, and amount, name, short name
 * and unit are overwritten on every listed one. Rows absent from the profile stay as they are.
 */
using System.Linq;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Updates
{
    public class SyncShotSizes
    {
        public static void Process(MainDbContext mainDb, Profile profile)
        {
            // Nothing is queried or saved when the list is null or empty.
            if (profile.Shotsizes == null)
            {
                return;
            }

            if (profile.Shotsizes.Count == 0)
            {
                return;
            }

            var existingShotSizes = mainDb.Shotsizes;

            foreach (var shotSize in profile.Shotsizes)
            {
                var dbShotSizes = existingShotSizes
                    .FirstOrDefault(e => e.ShotsizeId == shotSize.ShotsizeId);

                if (dbShotSizes == null)
                {
                    dbShotSizes = new Entities.Main.Shotsize { ShotsizeId = shotSize.ShotsizeId };
                    mainDb.Shotsizes.Add(dbShotSizes);
                }

                // These fields are set on new and existing rows alike, so the profile's values
                // always replace stored ones. One SaveChanges follows the loop.
                dbShotSizes.Amount = shotSize.Amount;
                dbShotSizes.Name = shotSize.Name;
                dbShotSizes.ShortName = shotSize.ShortName;
                dbShotSizes.UnitId = shotSize.UnitId;
            }

            mainDb.SaveChanges();
        }
    }
}
