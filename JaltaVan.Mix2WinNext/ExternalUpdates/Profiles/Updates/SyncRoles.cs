/*
 * Copies profile roles into Roles by RoleId, overwriting RoleName and UserLevelId, and saves once.
 * An absent or empty role list changes nothing.
 */
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types;
using System.Linq;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Updates
{
    public class SyncRoles
    {
        public static void Process(MainDbContext mainDb, Profile profile)
        {
            if (profile.Roles == null)
            {
                return;
            }
            if (profile.Roles.Count == 0)
            {
                return;
            }
            // Loaded once and searched in memory. New roles are not added to this list.
            var roles = mainDb.Roles.ToList();
            foreach (ProfileRole role in profile.Roles)
            {
                // A RoleId repeated in the profile finds no match either time, so it is added
                // twice.
                Role r = roles.FirstOrDefault(e => e.RoleId == role.RoleId);
                if (r == null)
                {
                    r = new Role();
                    r.RoleId = role.RoleId;
                    mainDb.Roles.Add(r);
                }
                r.RoleName = role.RoleName;
                r.UserLevelId = role.UserLevelId;
            }
            mainDb.SaveChanges();
        }        
    }
}
