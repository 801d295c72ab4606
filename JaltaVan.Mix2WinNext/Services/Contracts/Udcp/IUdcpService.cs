/*
 * Controls the dispenser over a UDCP driver. It is initialized with a driver and then dispenses,
 * purges, cleans, stirs, fills canisters, resets, and reports its status and canister levels. Most
 * operations report success as a bool or as a Task of bool.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Canisters;
    using Entities.Dispense;
    using Enums;
    using JaltaVan.Mix2WinNext.Models.Shared.Udcp;
    using Services.Udcp;

    public interface IUdcpService : IDisposable
    {
        bool Initialize(IUdcpDriver driver);

        bool Busy { get; }
        void Abort();
        void SendReply(ButtonCode code);

        /// <summary>
        /// confirmCanDispense is an optional async callback that takes an int and returns a Task of
        /// bool; it defaults to null.
        /// </summary>
        Task<bool> DispenseAsync(IUdcpDispenseJob dispenseJob, Func<int, Task<bool>> confirmCanDispense = null);

        bool Reset(bool hardReset = false);
        string DispenserDriverVersionInfo { get; }
        bool DispenserInfo();
        /// <summary>
        /// Purge, clean and stir default to canister 0, and their list overloads address several
        /// canisters.
        /// </summary>
        Task<bool> PurgeAsync(int canister = 0);
        Task<bool> PurgeAsync(IList<int> canisters);
        Task<bool> CleanAsync(int canister = 0);
        bool ServiceWindow(string password = "");
        bool GetCanisterInfo();
        bool PrepareFillCanister(int canister);
        Task<bool> FillCanistersAsync(IEnumerable<IRefillCanisterContainer> canisters);
        /// <summary>
        /// Exposes three canister lists: all canisters, those below the warning level, and those
        /// below the minimum level.
        /// </summary>
        IList<IUdcpCanister> Canisters { get; }
        IList<IUdcpCanister> CanistersBelowWarningLevel { get; }
        IList<IUdcpCanister> CanistersBelowMinimumLevel { get; }
        int UdcpDispenserFamilyCode { get; }
        UdcpServiceStatus Status { get; }

        bool CanisterMismatch { get; }

        bool CanisterRefillNeeded { get; }

        string GetDriverPath();
        bool ResumeFormula();

        bool Stir(int canister = 0);
        bool Stir(IList<int> canisters);
        bool StirCol(string colorant);
        bool StirCol(IList<string> colorants);

        /// <summary>
        /// Returns, as a read-only collection, the canisters that need refilling for a given
        /// dispense job.
        /// </summary>
        IReadOnlyCollection<IUdcpCanister> CanistersThatNeedRefill(IUdcpDispenseJob job);
    }
}
