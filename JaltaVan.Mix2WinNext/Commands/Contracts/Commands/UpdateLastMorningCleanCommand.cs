namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to store the last morning clean of a dispenser.
    /// </summary>
    public class UpdateLastMorningCleanCommand : IM2WNCommand
    {
        /// <summary>
        /// The dispenser id is passed separately from the morning-clean record and is not compared
        /// with it here.
        /// </summary>
        public UpdateLastMorningCleanCommand(CfgDispenserMC dispenserMC, int dispenserId)
        {
            this.DispenserMC = dispenserMC;
            this.DispenserID = dispenserId;
        }

        public CfgDispenserMC DispenserMC { get; }

        public int DispenserID { get; }
    }
}
