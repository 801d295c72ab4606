/*
 * Dispenser contract built on IUdcpService and IDisposable. It covers configuration and active
 * hardware reads, canister-colorant setup and teardown, minimum dose checks, and canister filling.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Models.Shared.Udcp;
    using JaltaVan.Mix2WinNext.Services.Contracts.Canisters;
    using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;

    public interface IDispenserService : IUdcpService, System.IDisposable
    {
        IUdcpDriver GetConfiguration();

        CfgDispenser GetActiveDispenser();

        IEnumerable<CfgTintingSystem> GetActiveTintingSystems();

        void AddInitialCanisterColorantMappingAndTintingSystem(TintingSystemCombi tintingSystemCombi);

        void DeleteConfiguredCanisterColorantMappingAndTintingSystem();

        bool MinimumDoseOkay(DispenseColorant colorant);

        /// <summary>
        /// The same minimum dose check, applied to a whole list of colorants instead of one.
        /// </summary>
        bool MinimumDoseOkay(IList<DispenseColorant> colorants);

        string GetDisplayValueShotAmount(double shotAmount);

        /// <summary>
        /// The only read-write member here, so callers can replace the list.
        /// </summary>
        IList<IUdcpCanister> CanistersThatNeedRefillForDispenseJob { get; set; }

        long GetTranslationId(int id);

        /// <summary>
        /// add defaults to true and the anti-counterfeit code to null, so a plain call passes only
        /// the canister and the amount.
        /// </summary>
        Task<bool> FillCanisterAsync(ICombinedCanister canister, int amount, bool add = true, string antiCounterfitCode = null);
    }
}
