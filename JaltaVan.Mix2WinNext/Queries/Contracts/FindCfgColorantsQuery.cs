namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Query to find the colorants of tinting systems.
    /// </summary>
    public class FindCfgColorantsQuery : IQuery<IList<CfgColorant>>
    {
        /// <summary>
        /// Takes a sequence of tinting system ids. The sequence is stored as given and is not
        /// enumerated here.
        /// </summary>
        public FindCfgColorantsQuery(IEnumerable<int> tintingSystemId)
        {
            this.TintingSystemId = tintingSystemId;
        }

        public IEnumerable<int> TintingSystemId { get; }
    }
}
