/*
 * Copies profile units into Units by UnitId, overwriting conversion factor, display order, volume
 * flag, name and short name, then saves once. An absent or empty unit list changes nothing.
 */
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types;
using System.Linq;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Updates
{
    public class SyncUnits
    {
        public static void Process(MainDbContext mainDb, Profile profile)
        {
            if (profile.Units == null)
            {
                return;
            }
            if (profile.Units.Count == 0)
            {
                return;
            }
            var units = mainDb.Units;
            // Both imported namespaces define Unit, so each use is qualified.
            foreach (Types.Unit unit in profile.Units)
            {
                // Each lookup queries the database, which does not see units added earlier in this
                // loop. A repeated UnitId is added twice.
                Entities.Main.Unit u = units.FirstOrDefault(e => e.UnitId == unit.UnitId);
                if (u == null)
                {
                    u = new Entities.Main.Unit();
                    u.UnitId = unit.UnitId;
                    mainDb.Units.Add(u);
                }
                u.ConversionFactor = unit.ConversionFactor;
                u.DisplayOrder = unit.DisplayOrder;
                u.IsVolume = unit.IsVolume;
                u.Name = unit.Name;
                u.ShortName = unit.ShortName;
            }
            mainDb.SaveChanges();
        }
    }
}
