/*
 * Builds a list pairing brand configuration rows from the main database with brand records read
 * from each brand's own database. Configuration rows are narrowed by optional main brand id and
 * database name. The names of online, multi-user, non-system databases on the server are read
 * once. Each row that passes the validity and own-colors checks, and whose database appears in
 * that list, gets a brand context created from its database name. Rows with a positive brand id
 * add one entry per matching brand record. Other rows add either the requested brand or an empty
 * Brand placeholder, and a missing brand database is logged as a warning.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Queryhandler the extra brands.
    /// </summary>
    public class FindExtendedBrandsQueryHandler :
        QueryHandler<MainDbContext, FindExtendedBrandsQuery, IList<ExtendedBrand>>
    {
        /// <summary>
        /// Creates a brand database context from a configuration row's DatabaseName; one context is
        /// opened and disposed per qualifying row.
        /// </summary>
        private readonly IContextFactory<BrandDbContext> _brandDbfactory;
        /// <summary>
        /// Receives the warning written when a listed brand database reports that it does not
        /// exist.
        /// </summary>
        private readonly ILogger _logger;

        public FindExtendedBrandsQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory, IContextFactory<BrandDbContext> brandDbfactory, ILogger logger)
            : base(mainDbContextFactory)
        {
            _brandDbfactory = brandDbfactory;
            _logger = logger;
        }

        #region Overrides of QueryHandler<FindExtendedBrandsQuery,IList<ExtendedBrand>>

        /// <summary>
        /// Handles the query.
        /// </summary>
        /// <param name="context">Mainbase context to use for retrieving extra brand information.</param>
        /// <param name="query">Extended brand query object.</param>
        /// <returns>List of found extended brands.</returns>
        protected override IList<ExtendedBrand> HandleInternal(MainDbContext context, FindExtendedBrandsQuery query)
        {
            // Change tracking is off for configuration rows; the optional filters below are
            // composed onto this query.
            var mainBrandQuery = context.CfgBrands.AsNoTracking().AsQueryable();
            

            if (query.MainBrandId != null)
            {
                // Keeps only the configuration row with the requested main brand id.
                mainBrandQuery = mainBrandQuery.Where(b => b.BrandId == query.MainBrandId.Value);
            }

            // An empty name adds no filter, but any other value, even whitespace, must equal
            // DatabaseName exactly.
            if (!string.IsNullOrEmpty(query.DatabaseName))
            {
                mainBrandQuery =
                    mainBrandQuery.Where(mb => mb.DatabaseName == query.DatabaseName);
            }            

            // In sys.databases, state 0 is online and user_access 0 is multi-user, so offline or
            // restricted databases never qualify.
            var sqlBrandDbs =
             context.Database.SqlQuery<string>($"SELECT Name FROM master.sys.databases WHERE Name NOT IN('master', 'tempdb', 'model', 'msdb') AND state=0 AND user_access=0").ToList();
            var listExtendedBrand = new List<ExtendedBrand>();            

            // Enumerating here runs the configuration query; each row may open its own brand
            // database inside the loop.
            foreach (var mainBrand in mainBrandQuery)
            {
                // The ".mdf" suffix is stripped only for matching server names, e.g. "Acme.mdf"
                // becomes "Acme"; the context below still receives the unstripped name.
                var databaseName = mainBrand.DatabaseName.Replace(".mdf", string.Empty);                
                // With OnlyValidBrands false, invalid brands pass as well.
                if (!query.OnlyValidBrands || mainBrand.BrandValid)
                {
                    // Skip if brand id is specified because it's the 'own' brand, which is not wanted.
                    if (query.ExcludeOwnColors && query.BrandId != null && query.BrandId > 0
                        &&  mainBrand.BrandId <= 0)
                    {
                        // Example: with ExcludeOwnColors set and BrandId 5, a configuration row
                        // with BrandId 0 is skipped.
                        continue;
                    }
                    // A row whose database is not in the server list is skipped without any log
                    // entry.
                    if (sqlBrandDbs.SafeContains(databaseName))
                    {
                        using (var brandContext = this._brandDbfactory.Create(mainBrand.DatabaseName))
                        {
                            if (brandContext.Database.Exists())
                            {
                                // A positive configuration id reads real brand rows; if none
                                // match, nothing is added for this configuration row.
                                if (mainBrand.BrandId > 0)
                                {
                                    IQueryable<Brand> brandQuery = brandContext
                                        .Brands
                                        .Include(e => e.Remarks.Select(r => r.RemarkNames))
                                        .Include(e => e.InShopCalctype)
                                        .AsNoTracking()
                                        .AsQueryable();

                                    if (query.BrandId != null)
                                    {
                                        // Narrows the brand rows to the one requested id.
                                        brandQuery = brandQuery
                                            .Where(b => b.BrandId == query.BrandId.Value);
                                    }

                                    // Each brand record becomes its own entry, all sharing the
                                    // same configuration row.
                                    foreach (var brand in brandQuery)
                                    {
                                        var extendedBrand = new ExtendedBrand
                                        {
                                            MainBrand = mainBrand,
                                            Brand = brand
                                        };
                                        listExtendedBrand.Add(extendedBrand);
                                    }
                                }
                                else if (query.BrandId != null && query.BrandId > 0)
                                {
                                    // Used when the configuration id is not positive but a
                                    // positive brand id was requested; this read is tracked, and a
                                    // missing brand leaves Brand null while the entry is still
                                    // added.
                                    var brand = brandContext.Brands.Include(e => e.Remarks.Select(r => r.RemarkNames))
                                        .Include(e => e.InShopCalctype)
                                        .FirstOrDefault(e => e.BrandId == query.BrandId);

                                    var extendedBrand = new ExtendedBrand
                                    {
                                        MainBrand = mainBrand,
                                        Brand = brand
                                    };
                                    listExtendedBrand.Add(extendedBrand);
                                }
                                else
                                {
                                    // Used when no positive brand id was requested, so the row is
                                    // represented by an empty Brand.
                                    var extendedBrand = new ExtendedBrand
                                    {
                                        MainBrand = mainBrand,
                                        Brand = new Brand() // In case of own colors, the empty row with brand id 0 should be mocked.
                                    };
                                    listExtendedBrand.Add(extendedBrand);
                                }
                            }
                            else
                            {
                                // Nothing is added for this row; only the warning records it.
                                _logger.Log(LogLevel.Warning, $"Brand database '{mainBrand.DatabaseName}' does not exist.");
                            }
                        }
                    }
                }                                                                                                   
            }
            
            // Entries follow the enumeration order of the configuration rows and, within each, of
            // the brand rows.
            return listExtendedBrand;
        }

        #endregion
    }
}
