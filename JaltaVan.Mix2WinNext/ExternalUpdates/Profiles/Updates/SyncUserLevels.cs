/*
 * Copies profile user levels into UserLevels by UserLevelId, overwriting EnableLogin, Password and
 * UserLevel1, then saves once. An absent or empty list changes nothing.
 */
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types;
using System.Linq;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Updates
{
    public class SyncUserLevels
    {
        public static void Process(MainDbContext mainDb, Profile profile)
        {
            if (profile.UserLevels == null)
            {
                return;
            }
            if (profile.UserLevels.Count == 0)
            {
                return;
            }
            // Loaded once and searched in memory. New levels are not added to it, so a repeated id
            // is added twice.
            var userlevels = mainDb.UserLevels.ToList();
            foreach (ProfileUserLevel level in profile.UserLevels)
            {
                UserLevel l = userlevels.FirstOrDefault(e => e.UserLevelId == level.UserLevelId);
                if (l == null)
                {
                    l = new UserLevel();
                    l.UserLevelId = level.UserLevelId;
                    mainDb.UserLevels.Add(l);
                }
                l.EnableLogin = level.EnableLogin;
                // The password is stored exactly as the profile supplies it.
                l.Password = level.Password;
                l.UserLevel1 = level.UserLevel1;
            }
            mainDb.SaveChanges();
        }
    }
}
