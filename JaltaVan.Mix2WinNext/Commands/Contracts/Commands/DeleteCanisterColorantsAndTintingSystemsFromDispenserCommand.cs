namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    /// <summary>
    /// Command to delete the canister colorants and tinting systems of a dispenser.
    /// </summary>
    public class DeleteCanisterColorantsAndTintingSystemsFromDispenserCommand : IM2WNCommand
    {
        /// <summary>
        /// Acts on a whole dispenser by id, unlike the add command, which also needs the
        /// combination.
        /// </summary>
        public DeleteCanisterColorantsAndTintingSystemsFromDispenserCommand(int dispenserId)
        {
            this.DispenserID = dispenserId;
        }

        public int DispenserID { get; }
    }
}
