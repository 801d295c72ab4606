namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using System.Collections.Generic;
    using System.Linq;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    /// <summary>
    /// The tinting system combinations of the main database.
    /// </summary>
    public class TintingSystemCombiService : ITintingSystemCombiService
    {
        private readonly IContextFactory<MainDbContext> _mainDbFactory;

        public TintingSystemCombiService(IContextFactory<MainDbContext> mainDbFactory)
        {
            this._mainDbFactory = mainDbFactory;
        }

        /// <summary>
        /// Gets the combinations that fit a dispenser: at most <paramref name="maxNrOfColorants"/> canister colorants,
        /// on canisters up to <paramref name="maxCanisterId"/>.
        /// </summary>
        public IList<TintingSystemCombi> GetTintingSystemCombis(int maxNrOfColorants, int maxCanisterId)
        {
            // The context is disposed when the using block ends, so the query must be materialised
            // with ToList inside it.
            using (var context = this._mainDbFactory.Create())
            {
                // Each combination is grouped with its canister colorants. It fits when it has at
                // most maxNrOfColorants rows and its highest canister id is within maxCanisterId.
                // For example, 12 colorants up to canister 14 fit limits of 16 and 16. A
                // combination without any canister colorant forms no group and is never returned.
                var fitting = context.TsCombiCanisterColorant.GroupBy(c => c.TSCombiId)
                    .Where(g => g.Count() <= maxNrOfColorants && g.Max(c => c.CanisterId) <= maxCanisterId)
                    .Select(g => g.Key);
                // fitting is not executed on its own. It is used here as a subquery of the ordered
                // combination query.
                return context.TintingSystemCombis.Where(t => fitting.Contains(t.TSCombiId)).OrderBy(t => t.TSCombiName).ToList();
            }
        }
    }
}
