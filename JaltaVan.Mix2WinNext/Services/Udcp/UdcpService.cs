/*
 * Sends UDCP commands to the dispenser one at a time and turns each into an awaited result.
 * Initialize takes a driver, gets its command service and subscribes to its results and messages.
 * Every command then passes through ExecuteAsync, which writes the command and waits on a
 * TaskCompletionSource that OnResultReceived completes. The shared state is the current command,
 * the pending result and the last canister list reported by the driver. Messages from the driver
 * go to the messenger together with the running command. Before Initialize succeeds, or while the
 * driver is busy, commands are refused and the calls return false or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Models.Shared.Udcp;
using JaltaVan.Mix2WinNext.Services.Contracts.Canisters;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Enums;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.EventArgs;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    /// <summary>
    /// Drives the dispenser through its UDCP driver: one command at a time, each answered by a result.
    /// </summary>
    public class UdcpService : IUdcpService
    {
        private readonly IDispenseCommandFactory _dispenseCommandFactory;
        private readonly IPurgeCommandFactory _purgeCommandFactory;
        private readonly ICleanCommandFactory _cleanCommandFactory;
        private readonly IStirCommandFactory _stirCommandFactory;
        private readonly IStirColCommandFactory _stirColCommandFactory;
        private readonly IResetCommandFactory _resetCommandFactory;
        private readonly IFillCanisterCommandFactory _fillCanisterCommandFactory;
        private readonly IVersionCommandFactory _versionCommandFactory;
        private readonly IMachineInfoCommandFactory _machineInfoCommandFactory;
        private readonly IShowServiceWindowCommandFactory _showServiceWindowCommandFactory;
        private readonly IResumeFormulaCommandFactory _resumeFormulaCommandFactory;
        private readonly ISettingsService _settingsService;
        private readonly ICanisterColorantService _canisterColorantService;
        private readonly IMessengerService _messengerService;
        /// <summary>
        /// Resolved only on first use, which here is the translated text of the refill message.
        /// </summary>
        private readonly Lazy<ILocalizationService> _localizationService;
        private readonly ILogger _logger;
        private IUdcpDriver _driver;
        private IUdcpCommandService _commandService;
        /// <summary>
        /// Kept so that a message from the driver can be paired with the command that led to it.
        /// </summary>
        private IUdcpCommand _currentCommand;
        /// <summary>
        /// Replaced for each command; the result handler completes whichever one is current.
        /// </summary>
        private TaskCompletionSource<IUdcpResult> _pendingResult;
        /// <summary>
        /// Starts empty and is replaced only by results that carry canister data. Until then, the
        /// level, refill and mismatch checks find no canisters.
        /// </summary>
        private IList<IUdcpCanister> _canisters = new List<IUdcpCanister>();

        public UdcpService(
            IDispenseCommandFactory dispenseCommandFactory,
            IPurgeCommandFactory purgeCommandFactory,
            ICleanCommandFactory cleanCommandFactory,
            IStirCommandFactory stirCommandFactory,
            IStirColCommandFactory stirColCommandFactory,
            IResetCommandFactory resetCommandFactory,
            IFillCanisterCommandFactory fillCanisterCommandFactory,
            IVersionCommandFactory versionCommandFactory,
            IMachineInfoCommandFactory machineInfoCommandFactory,
            IShowServiceWindowCommandFactory showServiceWindowCommandFactory,
            IResumeFormulaCommandFactory resumeFormulaCommandFactory,
            ISettingsService settingsService,
            ICanisterColorantService canisterColorantService,
            IMessengerService messengerService,
            Lazy<ILocalizationService> localizationService,
            ILogger logger)
        {
            _dispenseCommandFactory = dispenseCommandFactory;
            _purgeCommandFactory = purgeCommandFactory;
            _cleanCommandFactory = cleanCommandFactory;
            _stirCommandFactory = stirCommandFactory;
            _stirColCommandFactory = stirColCommandFactory;
            _resetCommandFactory = resetCommandFactory;
            _fillCanisterCommandFactory = fillCanisterCommandFactory;
            _versionCommandFactory = versionCommandFactory;
            _machineInfoCommandFactory = machineInfoCommandFactory;
            _showServiceWindowCommandFactory = showServiceWindowCommandFactory;
            _resumeFormulaCommandFactory = resumeFormulaCommandFactory;
            _settingsService = settingsService;
            _canisterColorantService = canisterColorantService;
            _messengerService = messengerService;
            _localizationService = localizationService;
            _logger = logger;
        }

        public UdcpServiceStatus Status { get; private set; } = UdcpServiceStatus.NotInitialized;

        /// <summary>
        /// False before Initialize, since there is no command service to ask.
        /// </summary>
        public bool Busy => _commandService?.Busy ?? false;

        public string DispenserDriverVersionInfo { get; private set; } = string.Empty;

        public int UdcpDispenserFamilyCode => _driver?.GetUdcpConfig().UdcpDispenserFamilyCode ?? 0;

        public IList<IUdcpCanister> Canisters => _canisters;

        /// <summary>
        /// The comparison is strict: a canister exactly at its warning or minimal level is not
        /// listed.
        /// </summary>
        public IList<IUdcpCanister> CanistersBelowWarningLevel => _canisters.Where(c => c.Contents < c.WarningLevel).ToList();

        public IList<IUdcpCanister> CanistersBelowMinimumLevel => _canisters.Where(c => c.Contents < c.MinimalLevel).ToList();

        public bool CanisterRefillNeeded => CanistersBelowMinimumLevel.Any();

        /// <summary>
        /// Gets a value indicating whether canisters are configured that the dispenser does not have.
        /// </summary>
        public bool CanisterMismatch => _canisters.Any() && _canisterColorantService.GetCanisterColorants()
                                            .Any(cc => _canisters.All(c => c.CanisterNumber != cc.CanisterId));

        public bool Initialize(IUdcpDriver driver)
        {
            // Dispose comes first, so a second Initialize detaches the handlers from the earlier
            // command service and releases the earlier driver.
            Dispose();
            _driver = driver;

            if (!driver.Initialize())
            {
                // Installed separates a missing command folder (NotInstalled) from a driver that
                // would not start (Stopped).
                Status = driver.Installed ? UdcpServiceStatus.Stopped : UdcpServiceStatus.NotInstalled;
                return false;
            }

            _commandService = driver.GetCommandService();
            // The handlers are attached before the command service starts watching, so a result
            // that appears as soon as watching begins is not missed.
            _commandService.UdcpResultReceived += OnResultReceived;
            _commandService.UdcpMessageReceived += OnMessageReceived;
            _commandService.Initialize();
            Status = UdcpServiceStatus.Initialized;
            return true;
        }

        public void Abort()
        {
            // Abort and reply do nothing before Initialize because the command service is still
            // null.
            _commandService?.SignalAbort();
        }

        public void SendReply(ButtonCode code)
        {
            _commandService?.SendReply(new UdcpReply(code));
        }

        /// <summary>
        /// Dispenses the job can by can, asking before each can; the outcome goes to the messenger as a <see cref="UdcpResultWrapper{T}"/>.
        /// </summary>
        public async Task<bool> DispenseAsync(IUdcpDispenseJob dispenseJob, Func<int, Task<bool>> confirmCanDispense = null)
        {
            // The check covers all cans before any is dispensed. If a canister would fall below
            // its minimum, the list goes to the messenger twice: once as a plain list and once in
            // a RefillCanisterMessage with translated text. Nothing is dispensed, and false is
            // returned.
            var refill = CanistersThatNeedRefill(dispenseJob);
            if (refill.Any())
            {
                _messengerService.Send<IList<IUdcpCanister>>(refill.ToList());
                await _messengerService.SendAsync(new RefillCanisterMessage(refill, _localizationService.Value.Translate(Translations.PLEASEREFILLCANISTERS))).ConfigureAwait(false);
                return false;
            }

            // The option is read once per job, so every can is dosed the same way.
            var byColorantName = _settingsService.GetDispenserOptions()
                .FirstOrDefault(o => o.OptionName == Settings.DISPENSEROPTIONDOSEBYCOLORANTNAME).AsBool();
            IUdcpResult result = null;
            // Trace with NrOfCans 3 where the second can fails: the first can raises
            // ActuallyDispensedCans by one, the loop stops at the second, the failing result goes
            // out in the wrapper, no completion message follows, and false is returned.
            for (var can = 0; can < dispenseJob.NrOfCans; can++)
            {
                // A false confirmation stops before that can; cans already dispensed stay counted.
                if (confirmCanDispense != null && !await confirmCanDispense(can).ConfigureAwait(false))
                {
                    break;
                }

                result = await ExecuteAsync(_dispenseCommandFactory.Create(dispenseJob, byColorantName)).ConfigureAwait(false);
                // This also stops the loop when the command was refused and the result is null.
                if (result?.ResultCode != ServiceResultCodes.Succeeded)
                {
                    break;
                }

                dispenseJob.ActuallyDispensedCans++;
            }

            // The result is null when the first can was declined, when its command was refused, or
            // when the job has no cans. In that case nothing is sent to the messenger.
            if (result == null)
            {
                return false;
            }

            await _messengerService.SendAsync(new UdcpResultWrapper<IUdcpDispenseJob>(result, dispenseJob)).ConfigureAwait(false);
            // The completion message relies on the counter having held 0 when the job came in, so
            // that it can reach NrOfCans only if every can was dispensed here.
            if (dispenseJob.ActuallyDispensedCans == dispenseJob.NrOfCans)
            {
                await _messengerService.SendAsync(new UdcpDispenseJobCompleted(dispenseJob)).ConfigureAwait(false);
            }

            // With three cans where the third is declined, the result of the second can decides,
            // so this returns true, although no completion message was sent.
            return result.ResultCode == ServiceResultCodes.Succeeded;
        }

        public bool Reset(bool hardReset = false)
        {
            // True for any answered result, whatever its code; false only when the command was
            // refused.
            return Execute(_resetCommandFactory.Create(hardReset)) != null;
        }

        public bool DispenserInfo()
        {
            var result = Execute(_versionCommandFactory.Create());
            if (result == null)
            {
                return false;
            }

            // The version lines become one text. This fails only when the command was refused.
            DispenserDriverVersionInfo = string.Join(Environment.NewLine, result.Version);
            return true;
        }

        public Task<bool> PurgeAsync(int canister = 0)
        {
            // A single canister becomes a one-item list. The purge factory drops 0, so the default
            // sends PURGE without canister numbers.
            return PurgeAsync(new List<int> { canister });
        }

        public async Task<bool> PurgeAsync(IList<int> canisters)
        {
            return Succeeded(await ExecuteAsync(_purgeCommandFactory.Create(canisters)).ConfigureAwait(false));
        }

        public async Task<bool> CleanAsync(int canister = 0)
        {
            return Succeeded(await ExecuteAsync(_cleanCommandFactory.Create(canister)).ConfigureAwait(false));
        }

        public bool ServiceWindow(string password = "")
        {
            return Succeeded(Execute(_showServiceWindowCommandFactory.Create(password)));
        }

        public bool GetCanisterInfo()
        {
            return Succeeded(Execute(_machineInfoCommandFactory.Create(MachineInfoOption.CANISTERSIZE)));
        }

        public bool PrepareFillCanister(int canister)
        {
            return Succeeded(Execute(_fillCanisterCommandFactory.Create(FillCanisterOption.PREPARE, canister)));
        }

        public async Task<bool> FillCanistersAsync(IEnumerable<IRefillCanisterContainer> canisters)
        {
            // Canisters are filled in order and the loop stops at the first failure; fills done
            // before it stay done. An empty sequence returns true.
            foreach (var container in canisters)
            {
                // The Add flag chooses between adding to the contents and setting them; the
                // container's volume is the amount.
                var command = _fillCanisterCommandFactory.Create(
                    container.Add ? FillCanisterOption.ADD : FillCanisterOption.SET,
                    container.CombinedCanister.UdcpCanister.CanisterNumber,
                    container.Volume);
                if (!Succeeded(await ExecuteAsync(command).ConfigureAwait(false)))
                {
                    return false;
                }
            }

            return true;
        }

        public string GetDriverPath()
        {
            return _driver?.GetUdcpConfig().UdcpDriver;
        }

        public bool ResumeFormula()
        {
            return Succeeded(Execute(_resumeFormulaCommandFactory.Create()));
        }

        public bool Stir(int canister = 0)
        {
            // As with purge, the default canister 0 is dropped by the stir factory, leaving STIR
            // without canister numbers.
            return Stir(new List<int> { canister });
        }

        public bool Stir(IList<int> canisters)
        {
            return Succeeded(Execute(_stirCommandFactory.Create(canisters)));
        }

        public bool StirCol(string colorant)
        {
            return StirCol(new List<string> { colorant });
        }

        public bool StirCol(IList<string> colorants)
        {
            return Succeeded(Execute(_stirColCommandFactory.Create(colorants)));
        }

        /// <summary>
        /// The canisters that would fall below their minimal level by dispensing the job (all its cans), in millilitres.
        /// </summary>
        public IReadOnlyCollection<IUdcpCanister> CanistersThatNeedRefill(IUdcpDispenseJob job)
        {
            // Worked example: shot size 0.001 and factor 1 give 1 ml per shot. At 20 shots and 3
            // cans that is 60 ml, so a canister holding 100 with a minimum of 50 would drop to 40
            // and is listed.
            var mlPerShot = job.ShotsizeAmount * 1000d * job.UnitConversionFactor;
            var canisterColorants = _canisterColorantService.GetCanisterColorants();
            // Colorants marked DoNotDispense, and colorants with no matching canister in the last
            // reported list, are skipped. Each colorant is weighed against its canister on its
            // own.
            return job.Colorants
                .Where(dc => !dc.DoNotDispense)
                .Select(dc => new
                {
                    Canister = _canisters.FirstOrDefault(c => canisterColorants.Any(cc => cc.ColorantId == dc.ColorantId && cc.CanisterId == c.CanisterNumber)),
                    Amount = dc.Shots * mlPerShot * job.NrOfCans
                })
                .Where(x => x.Canister != null && x.Canister.Contents - x.Amount < x.Canister.MinimalLevel)
                .Select(x => x.Canister)
                .ToList();
        }

        public void Dispose()
        {
            if (_commandService != null)
            {
                _commandService.UdcpResultReceived -= OnResultReceived;
                _commandService.UdcpMessageReceived -= OnMessageReceived;
            }

            // Disposing the driver also releases its command service and that service's watcher.
            _driver?.Dispose();
            // Clearing these makes Busy read false and makes ExecuteAsync refuse commands until
            // the next Initialize.
            _commandService = null;
            _driver = null;
            Status = UdcpServiceStatus.NotInitialized;
        }

        private static bool Succeeded(IUdcpResult result)
        {
            return result?.ResultCode == ServiceResultCodes.Succeeded;
        }

        private IUdcpResult Execute(IUdcpCommand command)
        {
            // Blocks the calling thread until the result arrives.
            return ExecuteAsync(command).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Sends the command and waits for its result; <c>null</c> when the driver is not initialized or still busy.
        /// </summary>
        private async Task<IUdcpResult> ExecuteAsync(IUdcpCommand command)
        {
            // A refused command is logged with the current status and busy flag, and nothing is
            // written to the driver.
            if (_commandService == null || _commandService.Busy)
            {
                _logger?.Warn($"UDCP command refused, status {Status}, busy {Busy}", LogCategory.UDCP);
                return null;
            }

            _currentCommand = command;
            // RunContinuationsAsynchronously keeps the awaiting code from running inline, inside
            // OnFileCreated, on the thread that raised the result event.
            _pendingResult = new TaskCompletionSource<IUdcpResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            Status = UdcpServiceStatus.Busy;
            _commandService.SendCommand(command.CommandBlock.ToString());
            var result = await _pendingResult.Task.ConfigureAwait(false);
            // Set back only once a result has arrived; while waiting, Status stays Busy.
            Status = UdcpServiceStatus.Initialized;

            // A result without canister data keeps the last known list, so the level checks are
            // not emptied by commands such as reset.
            if (result.Canisters.Any())
            {
                _canisters = result.Canisters;
            }

            return result;
        }

        private void OnResultReceived(object sender, UdcpResultReceivedEventArgs e)
        {
            // TrySetResult ignores a second result for an already completed command instead of
            // throwing, because the completed source stays in place until the next command.
            _pendingResult?.TrySetResult(e.Result);
        }

        private void OnMessageReceived(object sender, UdcpMessageReceivedEventArgs e)
        {
            // The message is paired with the command that is running, so listeners know which
            // command the driver is asking about.
            _messengerService.BeginSend(new UdcpMessageWrapper<IUdcpCommand>(e.Message, _currentCommand));
        }
    }
}
