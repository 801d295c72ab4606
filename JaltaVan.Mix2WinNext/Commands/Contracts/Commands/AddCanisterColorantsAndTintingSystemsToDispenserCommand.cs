namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Models.Shared.Udcp;

    /// <summary>
    /// Command to add the canister colorants and tinting systems of a tinting system combination to a dispenser.
    /// </summary>
    public class AddCanisterColorantsAndTintingSystemsToDispenserCommand : IM2WNCommand
    {
        /// <summary>
        /// All three values are stored as given. The dispenser id is not checked, and the canister
        /// sequence is kept by reference, not copied.
        /// </summary>
        public AddCanisterColorantsAndTintingSystemsToDispenserCommand(TintingSystemCombi tintingSystemCombi, int dispenserId, IEnumerable<IUdcpCanister> udcpCanisters)
        {
            this.TintingSystemCombi = tintingSystemCombi;
            this.DispenserID = dispenserId;
            this.UdcpCanisters = udcpCanisters;
        }

        public TintingSystemCombi TintingSystemCombi { get; }

        public int DispenserID { get; }

        public IEnumerable<IUdcpCanister> UdcpCanisters { get; }
    }
}
