/*
 * Copies profile menus into CfgMenus by MenuId, overwriting Name and UserLevel, and saves once. An
 * absent or empty menu list leaves the database untouched.
 */
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types;
using System.Linq;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Updates
{
    public class SyncMenus
    {
        public static void Process(MainDbContext mainDb, Profile profile)
        {
            if (profile.Menus == null)
            {
                return;
            }
            if (profile.Menus.Count == 0)
            {
                return;
            }
            var menus = mainDb.CfgMenus;
            foreach (Menu menu in profile.Menus)
            {
                // Each lookup queries the database, which does not return rows added but not yet
                // saved, so a repeated MenuId in the profile is added twice.
                CfgMenu m = menus.FirstOrDefault(e => e.MenuId == menu.MenuId);
                if (m == null)
                {
                    m = new CfgMenu();
                    m.MenuId = menu.MenuId;
                    mainDb.CfgMenus.Add(m);
                }
                m.Name = menu.Name;
                m.UserLevel = menu.UserLevel;
            }
            mainDb.SaveChanges();
        }
    }
}
