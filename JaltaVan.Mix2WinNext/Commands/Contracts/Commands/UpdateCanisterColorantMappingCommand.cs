namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to update which colorant is in which canister of a dispenser.
    /// </summary>
    public class UpdateCanisterColorantMappingCommand : IM2WNCommand
    {
        /// <summary>
        /// Takes a list of canisters for one dispenser id, unlike UpdateCanisterColorantCommand,
        /// which takes one. The list is kept by reference.
        /// </summary>
        public UpdateCanisterColorantMappingCommand(IList<CfgCanisterColorant> canisterColorants, int dispenserId)
        {
            this.CanisterColorants = canisterColorants;
            this.DispenserID = dispenserId;
        }

        public IList<CfgCanisterColorant> CanisterColorants { get; }

        public int DispenserID { get; }
    }
}
