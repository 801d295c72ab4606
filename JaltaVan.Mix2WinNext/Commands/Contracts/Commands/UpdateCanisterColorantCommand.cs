namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to update the levels of a canister colorant.
    /// </summary>
    public class UpdateCanisterColorantCommand : IM2WNCommand
    {
        /// <summary>
        /// The dispenser id is passed separately from the canister colorant. Nothing here checks
        /// that the two agree.
        /// </summary>
        public UpdateCanisterColorantCommand(CfgCanisterColorant canisterColorant, int dispenserId)
        {
            this.CanisterColorant = canisterColorant;
            this.DispenserID = dispenserId;
        }

        public CfgCanisterColorant CanisterColorant { get; }

        public int DispenserID { get; }
    }
}
