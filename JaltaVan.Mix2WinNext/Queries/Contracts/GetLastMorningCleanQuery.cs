namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Query to get the last morning clean of a dispenser.
    /// </summary>
    public class GetLastMorningCleanQuery : IQuery<CfgDispenserMC>
    {
        /// <summary>
        /// Keyed only by dispenser id; one morning clean record comes back.
        /// </summary>
        public GetLastMorningCleanQuery(int dispenserId)
        {
            this.DispenserId = dispenserId;
        }

        public int DispenserId { get; }
    }
}
