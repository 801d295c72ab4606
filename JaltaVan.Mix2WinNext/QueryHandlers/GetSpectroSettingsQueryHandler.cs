/*
 * Returns the options of the first spectro configuration row in the main database. It returns an
 * empty list when there is no row or when that row's name is "none", in any letter case.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class GetSpectroSettingsQueryHandler : QueryHandler<MainDbContext, IList<CfgSpectroOption>>
    {
        public GetSpectroSettingsQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
                    : base(mainDbContextFactory)
        {
        }

        protected override IList<CfgSpectroOption> HandleInternal(MainDbContext context)
        {
            // Only the first row is read, and it is read without an OrderBy.
            var activeSpectro = context.CfgSpectroes.AsNoTracking().FirstOrDefault();
            // Both early exits return a new empty list rather than null, so callers can enumerate
            // the result directly.
            if (activeSpectro == null)
            {
                return new List<CfgSpectroOption>();
            }
            else if (activeSpectro.SpectroName.ToLower() == "none")
            {
                return new List<CfgSpectroOption>();
            }

            // The options are filtered by the spectro's id and read untracked.
            return context.CfgSpectroOptions
                .Where(e => e.SpectroId == activeSpectro.SpectroId)
                .AsNoTracking()
                .ToList();
        }
    }
}
