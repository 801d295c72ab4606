namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Query to find the shot size of a tinting system.
    /// </summary>
    public class FindShotsizeQuery : IQuery<Shotsize>
    {
        /// <summary>
        /// Keyed only by tinting system id; no brand or product is involved.
        /// </summary>
        public FindShotsizeQuery(int tintingSystemId)
        {
            this.TintingSystemId = tintingSystemId;
        }

        public int TintingSystemId { get; }
    }
}
