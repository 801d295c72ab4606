/*
 * Coordinates a paint-colorant dispenser by wrapping an IUdcpService and adding its own checks and
 * database work around the device calls. Most members pass straight through to the UDCP service.
 * The dispense path checks minimum doses, copies do-not-dispense flags from brand data, and may
 * clean before the device dispenses. The fill path may ask for anti-counterfeit codes, validates
 * them, subtracts a filling loss, and records used codes. A shared list of canisters that need a
 * refill is set from messenger broadcasts and trimmed by colorant name after each fill.
 */
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Models.Shared.Udcp;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.AntiCounterfit;
using JaltaVan.Mix2WinNext.Services.Contracts.Canisters;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Models;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Enums;
using JaltaVan.Mix2WinNext.Services.Messages;
using JaltaVan.Mix2WinNext.Services.Udcp;
using JaltaVan.Mix2WinNext.Services.Udcp.Driver;
using CSharpFunctionalExtensions;
using RefillCanisterContainer = JaltaVan.Mix2WinNext.Services.Contracts.Models.RefillCanisterContainer;

#endregion

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class DispenserService : IDispenserService
    {
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;
        private readonly ICommandHandler<DeleteCanisterColorantsAndTintingSystemsFromDispenserCommand> _deleteCanisterColorantsAndTintingSystemsFromDispenserCommandHandler;
        private readonly ICommandHandler<AddCanisterColorantsAndTintingSystemsToDispenserCommand> _addCanisterColorantsAndTintingSystemsToDispenserCommandHandler;
        private readonly ICommandHandler<AddUsedAntiCounterfitCodeCommand> _addUsedAntiCounterfitCodeCommandHandler;
        private readonly IQueryHandler<CfgDispenser> _getDispenserQueryHandler;
        private readonly IQueryHandler<FindBrandTintingSystemColorantsQuery, IList<TintingSystemColorant>> _findTintingSystemColorantHandler;
        private readonly ILogger _logger;
        private readonly ISettingsService _settingsService;
        private readonly IUdcpService _udcpService;
        private readonly IMessengerService _messengerService;
        private readonly IAntiColorantCounterfitValidator _antiColorantCounterfitValidator;
        private readonly IMessageBoxDialogService _messageboxDialogService;
        private readonly UdcpDriverFactory _udcpDriverFactory;
        /// <summary>
        /// Runs the dispenser query again on every read, so each use loads the active dispenser
        /// fresh.
        /// </summary>
        private int DispenserId => this.GetActiveDispenser().DispenserId;

        public DispenserService(IQueryHandlerInvoker queryHandlerInvoker,
            ICommandHandler<DeleteCanisterColorantsAndTintingSystemsFromDispenserCommand> deleteCanisterColorantsAndTintingSystemsFromDispenserCommandHandler,
            ICommandHandler<AddCanisterColorantsAndTintingSystemsToDispenserCommand> addCanisterColorantsAndTintingSystemsToDispenserCommandHandler,
            IQueryHandler<FindBrandTintingSystemColorantsQuery, IList<TintingSystemColorant>> findTintingSystemColorantHandler,
            IQueryHandler<CfgDispenser> getDispenserQueryHandler,
            ISettingsService settingsService,
            IUdcpService udcpService,
            ILogger logger,
            IMessengerService messengerService,
            IAntiColorantCounterfitValidator antiColorantCounterfitValidator,
            IMessageBoxDialogService messageboxDialogService,
            UdcpDriverFactory udcpDriverFactory,
            ICommandHandler<AddUsedAntiCounterfitCodeCommand> addUsedAntiCounterfitCodeCommandHandler)
        {
            _getDispenserQueryHandler = getDispenserQueryHandler;
            _deleteCanisterColorantsAndTintingSystemsFromDispenserCommandHandler = deleteCanisterColorantsAndTintingSystemsFromDispenserCommandHandler;
            _addCanisterColorantsAndTintingSystemsToDispenserCommandHandler = addCanisterColorantsAndTintingSystemsToDispenserCommandHandler;
            _settingsService = settingsService;
            _udcpService = udcpService;
            _logger = logger;
            _messengerService = messengerService;
            _antiColorantCounterfitValidator = antiColorantCounterfitValidator;
            _messageboxDialogService = messageboxDialogService;
            _findTintingSystemColorantHandler = findTintingSystemColorantHandler;
            _udcpDriverFactory = udcpDriverFactory;
            _addUsedAntiCounterfitCodeCommandHandler = addUsedAntiCounterfitCodeCommandHandler;
            _queryHandlerInvoker = queryHandlerInvoker;
            // Any IList<IUdcpCanister> message sent through the messenger replaces the refill
            // list, which the fill methods later trim.
            _messengerService.Register<IList<IUdcpCanister>>(this, this.OnCanistersThatNeedRefillForDispenseJobReceived);
            CanistersThatNeedRefillForDispenseJob = new List<IUdcpCanister>();
        }

        public IUdcpDriver GetConfiguration()
        {
            // The driver built here depends on the training-mode flag, and is meant to be passed
            // to Initialize.
            return _udcpDriverFactory.Create(AppSettings.TrainingMode);
        }

        public bool Initialize(IUdcpDriver driver)
        {
            return _udcpService.Initialize(driver);
        }

        public CfgDispenser GetActiveDispenser()
        {
            return _getDispenserQueryHandler.Handle();
        }


        public IEnumerable<CfgTintingSystem> GetActiveTintingSystems()
        {
            // Returns an empty sequence, not null, when there is no active dispenser or it has no
            // tinting systems.
            return this.GetActiveDispenser()?.CfgTintingSystems ?? Enumerable.Empty<CfgTintingSystem>();
        }

        public Task<CfgDispenserMC> GetMorningCleanInfo()
        {
            // Reading DispenserId loads the active dispenser before the morning-clean query is
            // built.
            return _queryHandlerInvoker.InvokeAsync(new GetLastMorningCleanQuery(DispenserId));
        }

        public void DeleteConfiguredCanisterColorantMappingAndTintingSystem()
        {
            // Removes canister-colorant mappings and tinting systems for the active dispenser
            // only.
            _deleteCanisterColorantsAndTintingSystemsFromDispenserCommandHandler.Handle(new DeleteCanisterColorantsAndTintingSystemsFromDispenserCommand(this.DispenserId));
        }

        public void AddInitialCanisterColorantMappingAndTintingSystem(TintingSystemCombi tintingSystemCombi)
        {
            // Stores the mappings from the chosen tinting system combination together with the
            // canisters the UDCP service currently reports.
            _addCanisterColorantsAndTintingSystemsToDispenserCommandHandler.Handle(new AddCanisterColorantsAndTintingSystemsToDispenserCommand(tintingSystemCombi, this.DispenserId, _udcpService.Canisters));
        }


        public bool MinimumDoseOkay(DispenseColorant colorant)
        {
            // Reads the minimum dose from the dispenser option list and converts it to a double
            // before comparing it with the colorant's shot count.
            var minimumColorantShot = _settingsService
                    .GetDispenserOptions()
                    .FirstOrDefault(e => e.OptionName == Settings.DISPENSEROPTIONMINDOSEAMOUNT)
                    .AsDouble();

            // The comparison is strict, so a shot count equal to the minimum passes; with a
            // minimum of 0.5, 0.5 shots pass and 0.4 shots fail.
            if (colorant.Shots < minimumColorantShot)
            {
                _logger.Warn($"The number of shots for {colorant.Name} is below the minimum dose amount of the dispenser.");
                return false;
            }
            return true;
        }


        public bool MinimumDoseOkay(IList<DispenseColorant> colorants)
        {
            // Stops at the first colorant below the minimum, so only that colorant is logged; an
            // empty list returns true.
            foreach (var colorant in colorants)
            {
                if (!this.MinimumDoseOkay(colorant))
                    return false;
            }

            return true;
        }


        public string GetDisplayValueShotAmount(double shotAmount)
        {
            return string.Empty;
        }

        public long GetTranslationId(int id)
        {
            long translationId;

            // Builds the digits "10", the family code padded to four digits, and the id padded to
            // six; family 12 and id 345 give "100012000345". A negative value puts a minus sign
            // inside the digits, the parse fails, and 0 is returned.
            if (!long.TryParse($"10{this.UdcpDispenserFamilyCode:D4}{id:D6}", out translationId))
                return 0;

            return translationId;
        }

        private void OnCanistersThatNeedRefillForDispenseJobReceived(IList<IUdcpCanister> canistersThatNeedRefillForDispenseJob)
        {
            this.CanistersThatNeedRefillForDispenseJob = canistersThatNeedRefillForDispenseJob;
        }

        /// <summary>
        /// Shared by the messenger handler and both fill methods, which remove one entry per filled
        /// colorant.
        /// </summary>
        public IList<IUdcpCanister> CanistersThatNeedRefillForDispenseJob { get; set; }

        public string GetDriverPath()
        {
            return _udcpService.GetDriverPath();
        }

        public UdcpServiceStatus Status
        {
            get
            {
                return _udcpService.Status;
            }
        }

        public bool Busy
        {
            get
            {
                return _udcpService.Busy;
            }
        }

        public bool CanisterMismatch
        {
            get
            {
                return _udcpService.CanisterMismatch;
            }
        }

        public bool CanisterRefillNeeded
        {
            get
            {
                return _udcpService.CanisterRefillNeeded;
            }
        }

        public IList<IUdcpCanister> Canisters
        {
            get
            {
                return _udcpService.Canisters;
            }
        }

        public IList<IUdcpCanister> CanistersBelowWarningLevel
        {
            get
            {
                return _udcpService.CanistersBelowWarningLevel;
            }
        }

        public IList<IUdcpCanister> CanistersBelowMinimumLevel
        {
            get
            {
                return _udcpService.CanistersBelowMinimumLevel;
            }
        }
        

        public int UdcpDispenserFamilyCode
        {
            get
            {
                return _udcpService.UdcpDispenserFamilyCode;
            }
        }

        public void Abort()
        {
            _udcpService.Abort();
        }

        public void SendReply(ButtonCode code)
        {
            _udcpService.SendReply(code);
        }

        /// <summary>
        /// The steps run in a set order: minimum dose check, do-not-dispense marking, optional
        /// cleaning, then the device dispense. Any failure before the last step returns false
        /// without dispensing.
        /// </summary>
        public async Task<bool> DispenseAsync(IUdcpDispenseJob dispenseJob, Func<int, Task<bool>> confirmCanDispense = null)
        {
            // A dose violation sends a translated warning for the user and returns false before
            // anything reaches the device.
            if (!this.MinimumDoseOkay(dispenseJob.Colorants))
            {
                await _messengerService.SendAsync(
                    new TranslatedMessage(
                        MessageBoxIcon.Warning,
                        Translations.DISPENSER,
                        Translations.DISPENSERMINIMUMDOSEAMOUNTVIOLATION)).ConfigureAwait(false);
                return false;
            }

            // Must run before the job is handed to the UDCP service, so that the device sees the
            // updated DoNotDispense flags.
            this.MarkNonDispensableColorants(dispenseJob);

            // When cleaning is enabled and fails, the dispense is skipped.
            if (!await this.CleanBeforeDispenseAsync().ConfigureAwait(false))
                return false;

            // The optional callback is passed to the UDCP service unchanged.
            return await _udcpService.DispenseAsync(dispenseJob, confirmCanDispense).ConfigureAwait(false);
        }

        public bool Reset(bool hardReset = false)
        {
            return _udcpService.Reset(hardReset);
        }

        public string DispenserDriverVersionInfo
        {
            get
            {
                return _udcpService.DispenserDriverVersionInfo;
            }
        }

        public bool DispenserInfo()
        {
            return _udcpService.DispenserInfo();
        }

        public async Task<bool> PurgeAsync(int canister = 0)
        {
            return await _udcpService.PurgeAsync(canister).ConfigureAwait(false);
        }

        public async Task<bool> PurgeAsync(IList<int> canisters)
        {
            return await _udcpService.PurgeAsync(canisters).ConfigureAwait(false);
        }

        public Task<bool> CleanAsync(int canister = 0)
        {
            return _udcpService.CleanAsync(canister);
        }

        public bool ServiceWindow(string password = "")
        {
            return _udcpService.ServiceWindow(password);
        }

        public bool GetCanisterInfo()
        {
            return _udcpService.GetCanisterInfo();
        }

        public bool PrepareFillCanister(int canister)
        {
            return _udcpService.PrepareFillCanister(canister);
        }

        public async Task<bool> FillCanisterAsync(ICombinedCanister canister, int amount, bool add = true, string antiCounterFitCode = null)
        {
            var result = await this.FillCanistersAsync(new List<IRefillCanisterContainer>()
                {
                    new RefillCanisterContainer(canister, amount, add, antiCounterFitCode)
                }).ConfigureAwait(false);
            // FillCanisterInternalAsync has already tried to remove this colorant, so this second
            // Remove only acts if a second entry with the same colorant name was in the list.
            this.CanistersThatNeedRefillForDispenseJob.Remove(this.CanistersThatNeedRefillForDispenseJob.FirstOrDefault(c => c.ColorantName == canister.UdcpCanister.ColorantName));
            return result;
        }

        /// <summary>
        /// Fills the containers one by one and stops at the first failure. Containers filled before
        /// the failure stay filled, and their codes stay recorded.
        /// </summary>
        public async Task<bool> FillCanistersAsync(IEnumerable<IRefillCanisterContainer> canisters)
        {
            // Materializes the input so the checks and the fill loop all enumerate the same items.
            canisters = canisters.ToList();

            // The anti-counterfeit checks run only when this dispenser option is enabled.
            if (_settingsService
                .GetDispenserOptions().First(ds => ds.OptionName == Settings.DISPENSEROPTIONENABLEANTICOLORANTCOUNTERFIT)
                .AsBool(true))
            {
                // If any container lacks a code, the dialog's returned list replaces the whole
                // input for the rest of the method.
                if (canisters.Any(c => string.IsNullOrEmpty(c.AntiCounterfitCode)))
                {
                    canisters = await _messageboxDialogService
                        .ShowEnterAntiCounterfitDialogAsync(canisters)
                        .ConfigureAwait(false);
                }

                // Every container must pass validation before any filling starts; one rejected
                // code cancels the whole batch.
                if (canisters.Any(c => !_antiColorantCounterfitValidator.AllowedToFill(c)))
                    return false;
            }
            var fillResult = false;
            // An empty list never enters the loop, so fillResult stays false and the method
            // returns false.
            foreach (var canister in canisters)
            {
                fillResult = await this.FillCanisterInternalAsync(canister).ConfigureAwait(false);

                if (!fillResult)
                    return false;

                // A code is recorded as used only after its container filled successfully. This
                // also applies when the counterfeit check is disabled but a code was supplied.
                if (!string.IsNullOrWhiteSpace(canister.AntiCounterfitCode))
                {
                    _addUsedAntiCounterfitCodeCommandHandler.Handle(new AddUsedAntiCounterfitCodeCommand(canister.AntiCounterfitCode));
                }
            }

            return fillResult;
        }

        /// <summary>
        /// Sends one container to the UDCP service and adjusts the volume only when the fill adds
        /// colorant.
        /// </summary>
        private async Task<bool> FillCanisterInternalAsync(IRefillCanisterContainer canister)
        {
            var volume = canister.Volume;
            var refillCanisterContainer = canister;

            if (canister.Add)
            {
                // The filling loss is a percentage from general settings and defaults to 0, which
                // leaves the volume unchanged.
                var fillFactor = _settingsService.GetGeneralSettingDouble(Settings.GENERALFILLINGLOSS, 0);
                // Removes the loss percentage and truncates to an int: 1000 at 5 percent gives
                // 950, and 999 at 5 percent gives 949.05, which becomes 949.
                volume = (int)(volume * ((100 - fillFactor) / 100));
                // A new container is built because the volume changes; when Add is false the
                // original container and volume are sent unchanged.
                refillCanisterContainer = new RefillCanisterContainer(canister.CombinedCanister, volume, canister.Add, canister.AntiCounterfitCode);
            }

            var result = await _udcpService.FillCanistersAsync(new List<IRefillCanisterContainer>()
                {
                    refillCanisterContainer
                }).ConfigureAwait(false);

            // Removes the first refill-list entry whose colorant name matches, whatever the fill
            // result was.
            this.CanistersThatNeedRefillForDispenseJob.Remove(this.CanistersThatNeedRefillForDispenseJob.FirstOrDefault(c => c.ColorantName == canister.CombinedCanister.UdcpCanister.ColorantName));
            return result;
        }

        public bool ResumeFormula()
        {
            return _udcpService.ResumeFormula();
        }

        public bool Stir(int canister = 0)
        {
            return _udcpService.Stir(canister);
        }

        public bool Stir(IList<int> canisters)
        {
            return _udcpService.Stir(canisters);
        }

        public bool StirCol(string colorant)
        {
            return _udcpService.StirCol(colorant);
        }

        public bool StirCol(IList<string> colorants)
        {
            return _udcpService.StirCol(colorants);
        }
        
        public IReadOnlyCollection<IUdcpCanister> CanistersThatNeedRefill(IUdcpDispenseJob job)
        {
            return _udcpService.CanistersThatNeedRefill(job);
        }

        public void Dispose()
        {
            _udcpService.Dispose();
        }

        /// <summary>
        /// Copies DoNotDispense flags from brand tinting-system data onto the job's colorants
        /// before dispensing.
        /// </summary>
        private void MarkNonDispensableColorants(IUdcpDispenseJob dispenseJob)
        {
            var historyDispenseJob = dispenseJob as IHistoryUdcpDispenseJob;

            // Only history jobs carry the brand and product needed for the lookup; other jobs keep
            // their flags as they are.
            if (historyDispenseJob == null)
                return;

            var dispenseColorantIds = dispenseJob.Colorants.Select(c => c.ColorantId).ToList();

            // Looks up only the colorant ids in this job, within the job's brand and the product's
            // tinting system.
            var brandTintingSystemColorants = _findTintingSystemColorantHandler.Handle(
                    new FindBrandTintingSystemColorantsQuery(
                        historyDispenseJob.Brand,
                        historyDispenseJob.Product.TintingSystemId,
                        dispenseColorantIds));

            foreach (var colorant in dispenseJob.Colorants)
            {
                var brandTintingSystemColorant = brandTintingSystemColorants.FirstOrDefault(c => c.ColorantId == colorant.ColorantId);
                // Colorants with no brand record keep their current DoNotDispense value, and
                // matched ones are overwritten, whether true or false.
                if (brandTintingSystemColorant != null)
                    colorant.DoNotDispense = brandTintingSystemColorant.DoNotDispense;
            }
        }

        private Task<bool> CleanBeforeDispenseAsync()
        {
            // Cleaning before a dispense is off unless the general setting enables it, and then
            // CleanAsync runs with its default canister argument of 0.
            if(_settingsService.GetGeneralSettingBool(Settings.GENERALCLEANBEFOREDISPENSE, false))
                return this.CleanAsync();
            // When cleaning is disabled, this completed true result lets the dispense go ahead.
            return Task.FromResult(true);
        }
    }
}
