/*
 * Keeps a cache of promotion schedules, keyed by sub-folder path in the promo folder, and brings
 * it in line with the disk on each lookup. Vanished folders are dropped and new ones are read.
 * Schedules whose end date has passed are deleted, and the running schedule with the earliest
 * start is returned. The cache is locked for the whole lookup, so concurrent calls run one at a
 * time.
 */
namespace JaltaVan.Mix2WinNext.Services.Advertisements
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;

    /// <summary>
    /// Keeps the promotions of the promo folder (one sub-folder with a promo.txt each): finds the one that runs
    /// now and deletes those that have ended.
    /// </summary>
    public class PromotionManager : IPromotionManager
    {
        private readonly ILogger _logger;
        private readonly Dictionary<string, PromotionSchedule> _schedules = new Dictionary<string, PromotionSchedule>(StringComparer.OrdinalIgnoreCase);

        public PromotionManager(ILogger logger)
        {
            this._logger = logger;
        }

        public PromotionSchedule GetActivePromotion()
        {
            lock (this._schedules)
            {
                // A missing promo folder gives no folders, which empties the cache below.
                var folders = Directory.Exists(AppSettings.PromoFolder) ? Directory.GetDirectories(AppSettings.PromoFolder) : new string[0];
                foreach (var gone in this._schedules.Keys.Except(folders).ToList())
                {
                    this._schedules.Remove(gone);
                }

                foreach (var folder in folders.Where(f => !this._schedules.ContainsKey(f)))
                {
                    this._schedules[folder] = new PromotionSchedule(folder, this._logger);
                }

                // A schedule whose Count is zero is never deleted here. ToList copies the matches
                // so the dictionary can be changed inside the loop.
                foreach (var ended in this._schedules.Where(s => s.Value.Count > 0 && s.Value.EndDate < DateTime.Now).ToList())
                {
                    ended.Value.Delete();
                    this._schedules.Remove(ended.Key);
                }

                // If several promotions run, the earliest start date wins; null when none runs.
                return this._schedules.Values.Where(s => s.IsRunning()).OrderBy(s => s.StartDate).FirstOrDefault();
            }
        }

        public void Dispose()
        {
            lock (this._schedules)
            {
                // After clearing, the next lookup reads every folder again.
                this._schedules.Clear();
            }
        }
    }
}
