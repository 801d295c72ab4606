/*
 * Rebuilds the tinting configuration from the profile. All combi link rows are deleted and saved
 * first, then the combis. Next it upserts tinting systems, adds any missing system-colorant pairs,
 * and recreates combis with their system links and canister-colorant rows. The system steps run
 * only when the profile has tinting systems, and the combi steps only when it has combis. The
 * clearing always runs, so a profile without combis leaves the database with none. Each step saves
 * separately.
 */
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Updates
{
    public class SyncTintingSystems
    {
        public static void Process(MainDbContext mainDb, Profile profile)
        {
            // Link rows that point to combis are removed and saved before the combis themselves.
            mainDb.TintingSystemTsCombi.RemoveRange(mainDb.TintingSystemTsCombi);
            mainDb.TsCombiCanisterColorant.RemoveRange(mainDb.TsCombiCanisterColorant);
            mainDb.SaveChanges();

            mainDb.TintingSystemCombis.RemoveRange(mainDb.TintingSystemCombis);
            mainDb.SaveChanges();

            // Systems are written before colorant pairs and combi links that refer to their ids.
            ProcessTintingSystems(mainDb, profile);
            ProcessTintingSystemColorants(mainDb, profile);
            ProcessTintingSystemCombis(mainDb, profile);
        }

        private static bool TintingSystemAvailable(Profile profile)
        {
            // Returns false for both a null list and an empty one.
            return (profile.TintingSystems?.Any()).GetValueOrDefault();
        }

        private static void ProcessTintingSystems(MainDbContext mainDb, Profile profile)
        {
            if (!TintingSystemAvailable(profile))
            {
                return;
            }

            // Loaded once and searched in memory by TintingSystemId.
            var current = mainDb.CfgTintingSystems.ToList();
            foreach (var tintingSystem in profile.TintingSystems)
            {
                var existing = current.FirstOrDefault(e => e.TintingSystemId == tintingSystem.TintingSystemId);
                if (existing == null)
                {
                    existing = new CfgTintingSystem { TintingSystemId = tintingSystem.TintingSystemId };
                    mainDb.CfgTintingSystems.Add(existing);
                }

                existing.OptionName = tintingSystem.Name;
                // These fixed option values are written to every system on every run. Valid is set
                // false and UserLevel to 20.
                existing.CurrentValue = "Yes";
                existing.InputData = "Yes/No";
                existing.InputType = "Check";
                existing.DataType = "Boolean";
                existing.Valid = false;
                existing.UserLevel = 20;
                // A missing unit or shot size falls back to id 1.
                existing.UnitId = tintingSystem.UnitId ?? 1;
                existing.ShotSizeId = tintingSystem.ShotSizeId ?? 1;
            }

            mainDb.SaveChanges();
        }

        private static void ProcessTintingSystemColorants(MainDbContext mainDb, Profile profile)
        {
            if (!TintingSystemAvailable(profile))
            {
                return;
            }

            // Only adds missing pairs. Pairs absent from the profile are kept.
            var current = mainDb.CfgTintingSystemColorants.ToList();
            foreach (var tintingSystem in profile.TintingSystems)
            {
                if (tintingSystem.TintingSystemColorants != null)
                {
                    foreach (var colorant in tintingSystem.TintingSystemColorants)
                    {
                        // Each entry of TintingSystemColorants is compared directly with
                        // ColorantId, so the list holds colorant ids.
                        var existing = current.FirstOrDefault(e => e.TintingSystemId == tintingSystem.TintingSystemId && e.ColorantId == colorant);
                        if (existing == null)
                        {
                            mainDb.CfgTintingSystemColorants.Add(new CfgTintingSystemColorants
                            {
                                TintingSystemId = tintingSystem.TintingSystemId,
                                ColorantId = colorant
                            });
                        }
                    }
                }
            }

            mainDb.SaveChanges();
        }

        private static void ProcessTintingSystemCombis(MainDbContext mainDb, Profile profile)
        {
            // Handles both a null list and an empty one.
            if (profile.TintingSystemCombis?.Any() != true)
            {
                return;
            }

            SyncTintingSystemCombis(mainDb, profile);
            SyncTintingSystemTsCombis(mainDb, profile);
            SyncTintingSystemCombiCanisterColorants(mainDb, profile);
        }

        private static void SyncTintingSystemCombis(MainDbContext mainDb, Profile profile)
        {
            // Process has already deleted every combi, so this list is empty and each profile
            // combi is added as a new row.
            var current = mainDb.TintingSystemCombis.ToList();
            foreach (var combi in profile.TintingSystemCombis)
            {
                var existing = current.FirstOrDefault(e => e.TSCombiId == combi.TSCombiId);
                if (existing == null)
                {
                    existing = new TintingSystemCombi { TSCombiId = combi.TSCombiId };
                    mainDb.TintingSystemCombis.Add(existing);
                }

                existing.TSCombiName = combi.TSCombiName;
            }

            mainDb.SaveChanges();
        }

        private static void SyncTintingSystemTsCombis(MainDbContext mainDb, Profile profile)
        {
            // Also empty after the clearing in Process, so the check below only matters for rows
            // added during this same loop. Those rows are not in this list.
            var current = mainDb.TintingSystemTsCombi.ToList();
            foreach (var combi in profile.TintingSystemCombis)
            {
                var tintingSystems = combi.TintingSystems;
                if (tintingSystems != null)
                {
                    // There are fourteen slots, A through N. For example, A=3, B=null, C=7 gives
                    // link rows (combi,3) and (combi,7), and null slots are skipped.
                    var requiredIds = new List<int?>
                    {
                        tintingSystems.TintingSysA,
                        tintingSystems.TintingSysB,
                        tintingSystems.TintingSysC,
                        tintingSystems.TintingSysD,
                        tintingSystems.TintingSysE,
                        tintingSystems.TintingSysF,
                        tintingSystems.TintingSysG,
                        tintingSystems.TintingSysH,
                        tintingSystems.TintingSysI,
                        tintingSystems.TintingSysJ,
                        tintingSystems.TintingSysK,
                        tintingSystems.TintingSysL,
                        tintingSystems.TintingSysM,
                        tintingSystems.TintingSysN
                    };

                    foreach (var id in requiredIds)
                    {
                        if (id.HasValue &&
                            current.FirstOrDefault(e => e.TsCombiId == combi.TSCombiId && e.TintingSystemId == id) == null)
                        {
                            mainDb.TintingSystemTsCombi.Add(new TintingSystemTsCombi
                            {
                                TsCombiId = combi.TSCombiId,
                                TintingSystemId = id.Value
                            });
                        }
                    }
                }
            }

            mainDb.SaveChanges();
        }

        /// <summary>
        /// Expects CanisterColorantMappings and each Canisters list to be non-null whenever the
        /// profile has combis. Only the combi list is checked before this runs.
        /// </summary>
        private static void SyncTintingSystemCombiCanisterColorants(MainDbContext mainDb, Profile profile)
        {
            var current = mainDb.TsCombiCanisterColorant.ToList();
            foreach (var canisterColorantMapping in profile.CanisterColorantMappings)
            {
                foreach (var canister in canisterColorantMapping.Canisters)
                {
                    // Any existing row for the same combi and canister is removed and replaced. A
                    // canister without a ColorantId just ends up with no row.
                    var existing = current.FirstOrDefault(e => e.TSCombiId == canisterColorantMapping.TSCombiId && e.CanisterId == canister.Id);
                    if (existing != null)
                    {
                        mainDb.TsCombiCanisterColorant.Remove(existing);
                    }

                    if (canister.ColorantId.HasValue)
                    {
                        mainDb.TsCombiCanisterColorant.Add(new TSCombiCanisterColorant
                        {
                            TSCombiId = canisterColorantMapping.TSCombiId,
                            CanisterId = canister.Id,
                            ColorantId = canister.ColorantId.Value
                        });
                    }
                }
            }

            mainDb.SaveChanges();
        }
    }
}
