/*
 * Decides when the active dispenser needs a morning clean and carries it out, either by purging or
 * by dosing the colorants of canisters that have not dispensed within a configured number of
 * hours. Configure copies dispenser options into fields, both in the constructor and on
 * Reconfigure, and every other member reads those fields. StartAutomaticMorningClean makes the
 * scheduler fire each interval; every tick, and the start itself, runs CheckForMorningCleanAsync,
 * which asks MorningCleanNeededAsync and, when a clean is due, stops the scheduler and sends a
 * MorningCleanMessage. MorningCleanAsync runs the configured clean, records the outcome and
 * restarts the scheduler.
 */
namespace JaltaVan.Mix2WinNext.Services.MorningClean
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Commands.Contracts;
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Contracts.MorningClean;
    using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;
    using JaltaVan.Mix2WinNext.Services.Scheduling;
    using Shotsize = JaltaVan.Mix2WinNext.Database.Brand.Entities.Shotsize;

    public class MorningCleanService : IMorningCleanService
    {
        /// <summary>
        /// One hour in milliseconds (60 × 60 × 1000). It is a long so the interval product below
        /// can't overflow int.
        /// </summary>
        private const long MillisecondsPerHour = 3600000L;

        private readonly ICanisterColorantService _canisterColorantService;
        private readonly IDispenserService _dispenserService;
        private readonly IMessengerService _messengerService;
        private readonly ILocalizationService _localizationService;
        private readonly ISettingsService _settingsService;
        private readonly IScheduler _morningCleanScheduler;
        private readonly ILogger _logger;
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;
        private readonly ICommandHandlerInvoker _commandHandlerInvoker;

        private bool _morningCleanCancelAllowed;
        private bool _morningCleanEnabled;
        private bool _morningCleanSlow;
        /// <summary>
        /// Set the first time StartAutomaticMorningClean runs, so repeated starts or Reconfigure
        /// calls add the Elapsed handler only once and a single tick doesn't trigger several
        /// checks.
        /// </summary>
        private bool _elapsedHandlerAttached;

        private int _morningCleanDoseAmount;
        private int _morningCleanIntervalInHours;
        private int _morningCleanRetries;

        /// <summary>
        /// Parsed from the type option by StringToMorningCleanType. Unknown disables
        /// MorningCleanAsync even when morning clean is enabled.
        /// </summary>
        private MorningCleanType _morningCleanType;

        public MorningCleanService(
            IQueryHandlerInvoker queryHandlerInvoker,
            ICommandHandlerInvoker commandHandlerInvoker,
            ISettingsService settingsService,
            ICanisterColorantService canisterColorantService,
            IDispenserService dispenserService,
            IMessengerService messengerService,
            ILocalizationService localizationService,
            IScheduler scheduler,
            ILogger logger)
        {
            this._settingsService = settingsService;
            this._canisterColorantService = canisterColorantService;
            this._dispenserService = dispenserService;
            this._messengerService = messengerService;
            this._localizationService = localizationService;
            this._morningCleanScheduler = scheduler;
            this._logger = logger;
            this._commandHandlerInvoker = commandHandlerInvoker;
            this._queryHandlerInvoker = queryHandlerInvoker;

            // Runs last because it reads the settings service assigned above, and it fills the
            // option fields that every other member relies on.
            this.Configure();
        }

        /// <summary>
        /// The scheduler interval is the configured hours in milliseconds, for example 5 h gives 5
        /// × 3,600,000 = 18,000,000 ms, and a zero or negative setting falls back to one hour.
        /// After the interval is set, the scheduler is stopped and started again so the new
        /// interval applies even if it was already running. A check then runs at once instead of
        /// waiting a whole interval.
        /// </summary>
        public void StartAutomaticMorningClean()
        {
            var checkMorningClean =
                this._morningCleanIntervalInHours > 0
                    ? this._morningCleanIntervalInHours * MillisecondsPerHour
                    : MillisecondsPerHour;

            this._morningCleanScheduler.Interval = checkMorningClean;
            if (!this._elapsedHandlerAttached)
            {
                this._elapsedHandlerAttached = true;
                // The returned task is discarded, so the scheduler never sees any exception from a
                // scheduled check.
                this._morningCleanScheduler.Elapsed += (sender, e) =>
                {
                    CheckForMorningCleanAsync(); // fire and forget
                };
            }
            this._morningCleanScheduler.Stop();
            this._morningCleanScheduler.Start();

            // This call is not awaited either, so the method returns while the first check may
            // still be running.
            this.CheckForMorningCleanAsync();
        }

        /// <summary>
        /// Only a change of interval restarts the scheduler and triggers an immediate check. Other
        /// changed options simply take effect the next time their fields are read.
        /// </summary>
        public void Reconfigure()
        {
            var previousIntervalInHours = _morningCleanIntervalInHours;

            this.Configure();

            if (previousIntervalInHours != this._morningCleanIntervalInHours)
            {
                this.StartAutomaticMorningClean();
            }
        }

        /// <summary>
        /// The checks run in order, and the first one that fails returns false: any canister below
        /// minimum level, then MC disabled, then a last clean that was okay and whose interval
        /// hasn't elapsed. With a 5 h interval, a successful clean 3 h ago gives false. The same
        /// clean recorded as failed falls through to the per-canister check, which returns true
        /// only if some canister's last dispense is more than 5 h old.
        /// </summary>
        public async Task<bool> MorningCleanNeededAsync()
        {
            this._logger.Log(LogLevel.Info, "Checking if morning clean is needed...", nameof(LogCategory.Application));

            if (this._dispenserService.CanistersBelowMinimumLevel.Any())
            {
                this._logger.Log(
                    LogLevel.Info,
                    $"Some canisters ({this._dispenserService.CanistersBelowMinimumLevel.Count}) seem to be below minimum level so we can't do a morning clean at the moment.",
                    nameof(LogCategory.Application));
                return false;
            }

            // The last clean is read even when MC is disabled, because the enabled flag is tested
            // only after this query. Its LastMCDate is compared with UTC now, which matches the
            // UTC time that UpdateLastMorningClean stores.
            var dispenser = await this._queryHandlerInvoker
                .InvokeAsync(new GetLastMorningCleanQuery(this._dispenserService.GetActiveDispenser().DispenserId))
                .ConfigureAwait(false);

            // Get next date for last check
            var isLastIntervalElapsed = this.HasIntervalElapsed(dispenser.LastMCDate);

            this._logger.Log(
                LogLevel.Info,
                $"Morning clean enabled: {this._morningCleanEnabled},  MC Interval elapsed: {isLastIntervalElapsed}, Last MC okay: {dispenser.LastMCokay}.",
                nameof(LogCategory.Application));

            // do not activate a MorningClean if: MC is disabled or (we have not arrived the next check date yet and the last Morning clean was okay
            if (!_morningCleanEnabled || (!isLastIntervalElapsed && dispenser.LastMCokay))
            {
                this._logger.Log(
                    LogLevel.Info,
                    "Either MC is not enabled or interval has not elapsed and last MC was okay => no morning clean needed.",
                    nameof(LogCategory.Application));

                return false;
            }

            bool allCanistersNeedCleaning;
            var canisters = this.GetCanisterColorantsThatNeedCleaning(out allCanistersNeedCleaning);

            // do a MorningClean if one or more canisters need cleaning.
            return canisters.Any();
        }

        /// <summary>
        /// Runs only when MC is enabled and the type is known; otherwise nothing is dispensed,
        /// nothing is recorded, the scheduler is not restarted and false is returned. A clean
        /// started by the user is always a full purge, whatever type is configured.
        /// </summary>
        public async Task<bool> MorningCleanAsync(bool userActivated = false)
        {
            this._logger.Log(LogLevel.Info, this._localizationService.Translate(Translations.EXECUTEMORNINGCLEAN) ?? string.Empty, nameof(LogCategory.Application));
            var result = false;

            // settingsreader doesn't have any type of casting to Enum so we need something like this.
            if (_morningCleanEnabled && _morningCleanType != MorningCleanType.Unknown)
            {

                // NRFD or MorningClean started by user?
                if (userActivated || _morningCleanType == MorningCleanType.FullPurge)
                {
                    this._logger.Log(LogLevel.Info, $"MorningCleanType: FullPurge (user actived={userActivated}).", nameof(LogCategory.Application));
                    result = await this._dispenserService.PurgeAsync().ConfigureAwait(false);
                }
                else
                {
                    bool allCanistersNeedCleaning;
                    var canistersThatNeedCleaning = this.GetCanisterColorantsThatNeedCleaning(out allCanistersNeedCleaning);

                    // When no canister is due, result stays false and is recorded below as a
                    // failed last clean. The next MorningCleanNeededAsync then no longer stops at
                    // the interval test.
                    if (canistersThatNeedCleaning.Any())
                    {
                        // FullPurge was handled above and Unknown was excluded earlier; a type
                        // without a case here leaves result false.
                        switch (this._morningCleanType)
                        {
                            // SmartPurge: Smart purge will purge all the canisters that have ( current time minus last dispense time is greater than the mc-interval setting )
                            case MorningCleanType.SmartPurge:
                                this._logger.Log(LogLevel.Info, "MorningCleanType: SmartPurge.", nameof(LogCategory.Application));
                                result = await this._dispenserService.PurgeAsync(canistersThatNeedCleaning.Select(c => c.CanisterId).ToList()).ConfigureAwait(false);
                                break;

                            // Dose: Dose will dispense the configured amount of every colorant whose canister needs cleaning.
                            case MorningCleanType.Dose:
                                this._logger.Log(LogLevel.Info, $"MorningCleanType: Dose (amount={this._morningCleanDoseAmount}, slow={this._morningCleanSlow}).", nameof(LogCategory.Application));
                                result = await MorningCleanByDoseAsync(this._morningCleanDoseAmount, this._morningCleanSlow, canistersThatNeedCleaning).ConfigureAwait(false);
                                break;
                        }
                    }
                    else
                    {
                        this._logger.Log(LogLevel.Info, "No canisters were found that need cleaning.", nameof(LogCategory.Application));
                    }
                }

                // mark time
                this.UpdateLastMorningClean(result);

                // Restarts the scheduler that CheckForMorningCleanAsync stopped before requesting
                // the clean.
                this._morningCleanScheduler.Stop();
                this._morningCleanScheduler.Start();
            }
            else
            {
                this._logger.Log(LogLevel.Info, $"{Settings.DISPENSEROPTIONMCENABLED}={this._morningCleanEnabled}", nameof(LogCategory.Application));
            }

            this._logger.Log(LogLevel.Info, $"{this._localizationService.Translate(Translations.FINISHEDMORNINGCLEAN)} (MC successful={result})", nameof(LogCategory.Application));
            return result;
        }

        /// <summary>
        /// All options come from a single GetDispenserOptions call. First throws
        /// InvalidOperationException if any option name below is missing, and when called from the
        /// constructor that prevents the service from being created.
        /// </summary>
        private void Configure()
        {
            // Get dispenserOptions needed to control the MorningClean
            var dispenserOptions = this._settingsService.GetDispenserOptions();

            // set if the MorningClean is enabled..
            this._morningCleanEnabled =
                dispenserOptions.First(e => e.OptionName == Settings.DISPENSEROPTIONMCENABLED)
                    .AsBool(true);

            // Only used in case MC type is set to "Dose"
            this._morningCleanSlow =
                dispenserOptions.First(e => e.OptionName == Settings.DISPENSEROPTIONMCSLOW).AsBool(true);

            // Interval in hours can't be zero so checkMorningClean will be set with a minimum of 1 hours
            this._morningCleanIntervalInHours = dispenserOptions
                .First(e => e.OptionName == Settings.DISPENSEROPTIONMCINTERVAL).AsInt(5);

            // Only used in case MC type is set to "Dose"
            this._morningCleanDoseAmount =
                dispenserOptions.First(e => e.OptionName == Settings.DISPENSEROPTIONMCDOSEAMOUNT).AsInt(5);

            // SmartPurge, Dose, Full Purge
            this._morningCleanType = StringToMorningCleanType(
                dispenserOptions.First(e => e.OptionName == Settings.DISPENSEROPTIONMCTYPE).AsString(string.Empty));

            // Whether the user may cancel the morning clean.
            this._morningCleanCancelAllowed =
                dispenserOptions.First(e => e.OptionName == Settings.DISPENSEROPTIONMCALLOWCANCEL)
                    .AsBool(true);

            // Number of retries when executing the Morning Clean.
            this._morningCleanRetries =
                dispenserOptions.First(e => e.OptionName == Settings.DISPENSEROPTIONMCRETRIES).AsInt(5);
        }

        /// <summary>
        /// Public so that the scheduler handler and StartAutomaticMorningClean can share it. After
        /// a message is sent, the scheduler stays stopped until MorningCleanAsync starts it again
        /// on its enabled path, or until StartAutomaticMorningClean is called.
        /// </summary>
        public async Task CheckForMorningCleanAsync()
        {
            if (!await this.MorningCleanNeededAsync().ConfigureAwait(false))
            {
                return;
            }

            // Stop scheduler to prevent overlapping morning cleans if dispenser is not reachable.
            this._morningCleanScheduler.Stop();

            // Send message with an "infinite" timeout
            this._messengerService.BeginSend(new MorningCleanMessage(this._morningCleanCancelAllowed, this._morningCleanRetries, TimeSpan.MaxValue));
        }

        /// <summary>
        /// Stores UTC now and the success flag as the active dispenser's last clean. Only after
        /// that command completes does it send MorningCleanFinishedMessage.
        /// </summary>
        private async Task UpdateLastMorningClean(bool success)
        {
            var dispenserMc = new CfgDispenserMC
            {
                LastMCDate = DateTime.UtcNow,
                LastMCokay = success
            };

            await _commandHandlerInvoker.InvokeAsync(
                new UpdateLastMorningCleanCommand(
                    dispenserMc,
                    _dispenserService.GetActiveDispenser().DispenserId)).ConfigureAwait(false);

            this._messengerService.Send(new MorningCleanFinishedMessage());
        }

        /// <summary>
        /// Matches enum names exactly and case-sensitively: "Dose" gives Dose, but "dose" or an
        /// empty string gives Unknown. The Contains check also turns numeric strings such as "1",
        /// which Enum.Parse would accept, into Unknown.
        /// </summary>
        private static MorningCleanType StringToMorningCleanType(string type)
        {
            return Enum.GetNames(typeof(MorningCleanType)).Contains(type) ? (MorningCleanType) Enum.Parse(typeof(MorningCleanType), type) : MorningCleanType.Unknown;
        }

        /// <summary>
        /// Slow mode builds one job per canister and dispenses them one after another, stopping at
        /// the first failure. With three canisters where the second fails, the third is never
        /// dispensed and the result is false. Otherwise all colorants go into a single job.
        /// </summary>
        private async Task<bool> MorningCleanByDoseAsync(int doseAmount, bool slow, IList<CfgCanisterColorant> canistersThatNeedCleaning)
        {
            if (slow)
            {
                var dispenseJobs = this.CreateMorningCleanMultipleDispenseJobs(canistersThatNeedCleaning, doseAmount);

                if (!dispenseJobs.Any())
                {
                    return false;
                }

                var doseSuccess = false;
                foreach (var dispenseJob in dispenseJobs)
                {
                    doseSuccess = await this._dispenserService.DispenseAsync(dispenseJob).ConfigureAwait(false);

                    if (!doseSuccess)
                    {
                        break;
                    }
                }

                return doseSuccess;
            }

            var job = this.CreateMorningCleanSingleDispenseJob(canistersThatNeedCleaning, doseAmount);

            // Short-circuits: a null job, caused by no canisters or no active tinting system,
            // gives false without dispensing.
            return job != null && await this._dispenserService.DispenseAsync(job).ConfigureAwait(false);
        }

        private IUdcpDispenseJob CreateMorningCleanSingleDispenseJob(IList<CfgCanisterColorant> canisters, int doseAmount)
        {
            if (!canisters.Any())
            {
                return null;
            }

            // Every due canister's colorant gets the same dose amount.
            var colorants = canisters
                .Select(cancol => new DispenseColorant(cancol.CfgColorant.ColorantId, cancol.CfgColorant.ColorantName, doseAmount, false,1, new Cansize(), new Shotsize(), cancol.CfgColorant.Rgb))
                .ToList();

            return this.CreateMorningCleanDispenseJob(colorants);
        }

        private IList<IUdcpDispenseJob> CreateMorningCleanMultipleDispenseJobs(IList<CfgCanisterColorant> canisters, int doseAmount)
        {
            var dispenseJobs = new List<IUdcpDispenseJob>();
            if (!canisters.Any())
            {
                return null;
            }

            foreach (var canister in canisters)
            {
                dispenseJobs.Add(this.CreateMorningCleanDispenseJob(new List<DispenseColorant>
                {
                    new DispenseColorant(canister.CfgColorant.ColorantId, canister.CfgColorant.ColorantName, doseAmount, false,1, new Cansize(), new Shotsize(), canister.CfgColorant.Rgb)
                }));
            }

            return dispenseJobs;
        }

        /// <summary>
        /// Shot size and unit conversion come from the first active tinting system. When there is
        /// none, null is returned.
        /// </summary>
        private IUdcpDispenseJob CreateMorningCleanDispenseJob(IList<DispenseColorant> colorants)
        {
            var tintingSystem = this._dispenserService.GetActiveTintingSystems().FirstOrDefault();
            if (tintingSystem == null)
            {
                return null;
            }

            return new ManualUdcpDispenseJob
            {
                ShotsizeUnit = ShotsizeUnit.Pump,
                ShotsizeAmount = tintingSystem.Shotsize.Amount,
                UnitConversionFactor = tintingSystem.Shotsize.Unit.ConversionFactor,
                NrOfCans = 1,
                ProductName = string.Empty,
                BasepaintName = string.Empty,
                Colorants = colorants
            };
        }

        /// <summary>
        /// A canister is due when its last dispense was more than the interval ago, and a last
        /// dispense that Convert.ToDateTime turns into DateTime.MinValue counts as due.
        /// allCanistersNeedCleaning is true when every active canister is due, including when there
        /// are none, since 0 equals 0.
        /// </summary>
        private IList<CfgCanisterColorant> GetCanisterColorantsThatNeedCleaning(out bool allCanistersNeedCleaning)
        {
            IList<CfgCanisterColorant> canisterColorantsThatNeedCleaning = new List<CfgCanisterColorant>();
            allCanistersNeedCleaning = false;

            var activeCanisterColorants = this._canisterColorantService.GetCanisterColorants();
            foreach (var canisterColorant in activeCanisterColorants)
            {
                if (this.HasIntervalElapsed(Convert.ToDateTime(canisterColorant.LastDispense)))
                {
                    canisterColorantsThatNeedCleaning.Add(canisterColorant);
                }
            }

            if (canisterColorantsThatNeedCleaning.Count == activeCanisterColorants.Count)
            {
                allCanistersNeedCleaning = true;
            }

            this._logger.Log(LogLevel.Info, $"Found {canisterColorantsThatNeedCleaning.Count} canisters that need cleaning.", nameof(LogCategory.Application));

            return canisterColorantsThatNeedCleaning;
        }

        /// <summary>
        /// The comparison is strictly greater: with a 5 h interval, exactly 5 h ago has not elapsed
        /// but 5 h 1 min has. Subtract ignores DateTimeKind, so a local time is treated as if it
        /// were UTC. With an interval of 0 or less, any past time counts as elapsed.
        /// </summary>
        private bool HasIntervalElapsed(DateTime dateTime)
        {
            var timeSpan = DateTime.UtcNow.Subtract(dateTime);
            return timeSpan.TotalHours > this._morningCleanIntervalInHours;
        }
    }
}
