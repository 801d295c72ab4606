/*
 * Upserts profile colorants by ColorantId. Missing ones are added, and every listed colorant gets
 * its name, specific gravity and RGB from the profile. Colorants not in the profile are left
 * alone.
 */
using System.Linq;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Updates
{
    public class SyncColorants
    {
        public static void Process(MainDbContext mainDb, Profile profile)
        {
            // A null or empty list returns before any query or SaveChanges.
            if (profile.Colorants == null)
            {
                return;
            }

            if (profile.Colorants.Count == 0)
            {
                return;
            }

            var existingMeanings = mainDb.CfgColorants;

            foreach (var colorant in profile.Colorants)
            {
                // Each colorant is looked up against the DbSet rather than a preloaded list.
                // Changes are saved once after the loop.
                var dbColorant = existingMeanings
                    .FirstOrDefault(e => e.ColorantId == colorant.ColorantId);

                if (dbColorant == null)
                {
                    dbColorant = new CfgColorant
                    {
                        ColorantId = colorant.ColorantId
                    };
                    mainDb.CfgColorants.Add(dbColorant);
                }

                dbColorant.ColorantName = colorant.ColorantName;
                dbColorant.SpecificGravity = colorant.SpecificGravity;
                dbColorant.Rgb = colorant.Rgb;
            }

            mainDb.SaveChanges();
        }
    }
}
