/*
 * Collects the languages of every valid brand database and returns one entry per LanguageId,
 * sorted by name. Brand configuration rows are read from the main database without change
 * tracking. For each brand, the brand factory opens a context on that brand's database. Databases
 * that do not exist are skipped, and only the first language row seen for each id is kept.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using System.Data.Entity;
using Language = JaltaVan.Mix2WinNext.Database.Brand.Entities.Language;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// The Query to get the unique languages from Brand Databases
    /// </summary>
    public class GetUniqueBrandLanguagesQueryHandler : QueryHandler<MainDbContext, GetUniqueBrandLanguagesQuery, IList<Language>>
    {
        private readonly IContextFactory<BrandDbContext> _brandDbfactory;

        public GetUniqueBrandLanguagesQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory, IContextFactory<BrandDbContext> brandDbfactory) 
            : base(mainDbContextFactory)
        {
            _brandDbfactory = brandDbfactory;
        }

        protected override IList<Language> HandleInternal(MainDbContext context, GetUniqueBrandLanguagesQuery query)
        {
            var output = new List<Language>();

            var brandConfigs = context.CfgBrands.AsNoTracking().AsQueryable();

            foreach (var brandConfig in brandConfigs)
            {
                // Only brands flagged valid with a positive BrandId are visited; all other
                // configuration rows are ignored.
                if (brandConfig.BrandValid && brandConfig.BrandId > 0)
                {
                    //Get Brand Databse Context
                    using (var brandContext = _brandDbfactory.Create(brandConfig.DatabaseName))
                    {
                        // A configured but missing database is skipped rather than queried, so it
                        // adds no languages and raises no error.
                        if (brandContext.Database.Exists())
                        {
                            // Rows with a negative LanguageId are left out.
                            var languages = brandContext.Languages.Where(e => e.LanguageId >= 0);
                            foreach (var language in languages)
                            {
                                // This linear check makes the first brand that yields an id win;
                                // later rows with the same id are dropped, even if their names
                                // differ.
                                if (!output.Any(e => e.LanguageId == language.LanguageId))
                                    output.Add(language);
                            }
                        }
                    }
                }
            }

            // Sorting happens in memory after deduplication, so duplicates never affect the order.
            return output.OrderBy(e => e.Name).ToList();
        }
    }
}
