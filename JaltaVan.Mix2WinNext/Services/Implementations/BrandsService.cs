/*
 * Exposes brand lookups, brand-settings saving, brand language listing and tinting system colorant
 * lookups by wrapping each request in a query or command object and passing it to one injected
 * handler. Every brand lookup goes through the same FindExtendedBrandsQuery handler and differs
 * only in which query constructor is used. The service keeps no state beyond its handlers.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using Language = JaltaVan.Mix2WinNext.Database.Brand.Entities.Language;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class BrandsService : IBrandsService
    {
        private readonly IQueryHandler<FindExtendedBrandsQuery, IList<ExtendedBrand>> _findBrandsQueryHandler;
        private readonly ICommandHandler<SaveBrandSettingsCommand> _saveBrandSettingsCommandHandler;
        private readonly IQueryHandler<GetUniqueBrandLanguagesQuery, IList<Language>> _getUniqueBrandLanguagesQueryHandler;
        private readonly IQueryHandler<FindBrandTintingSystemColorantsQuery, IList<TintingSystemColorant>> _findTintingSystemColorantHandler;

        public BrandsService(
            IQueryHandler<FindExtendedBrandsQuery, IList<ExtendedBrand>> findBrandsQueryHandler,
            ICommandHandler<SaveBrandSettingsCommand> saveBrandSettingsCommandHandler,
            IQueryHandler<GetUniqueBrandLanguagesQuery, IList<Language>> getUniqueBrandLanguagesQueryHandler,
            IQueryHandler<FindBrandTintingSystemColorantsQuery, IList<TintingSystemColorant>> findTintingSystemColorantHandler)
        {
            _findBrandsQueryHandler = findBrandsQueryHandler;
            _saveBrandSettingsCommandHandler = saveBrandSettingsCommandHandler;
            _getUniqueBrandLanguagesQueryHandler = getUniqueBrandLanguagesQueryHandler;
            _findTintingSystemColorantHandler = findTintingSystemColorantHandler;
        }

        public IList<ExtendedBrand> GetBrands(bool onlyValidBrands = true)
        {
            // Brands with a DisplayOrder come first, sorted ascending. Brands without one follow
            // in the order the handler returned them, because LINQ ordering is stable. For orders
            // 3, null, 1 the result is 1, 3, null.
            return _findBrandsQueryHandler.Handle(new FindExtendedBrandsQuery(onlyValidBrands))
                .OrderByDescending(b => b.MainBrand.DisplayOrder.HasValue)
                .ThenBy(b => b.MainBrand.DisplayOrder)
                .ToList();
        }

        public ExtendedBrand GetBrandById(string databaseName, int brandId)
        {
            // SingleOrDefault yields null when nothing matches and throws
            // InvalidOperationException if the handler returns more than one brand, so the
            // database name and brand id must identify at most one brand.
            return _findBrandsQueryHandler.Handle(new FindExtendedBrandsQuery(databaseName, brandId)).SingleOrDefault();
        }

        public ExtendedBrand GetBrandById(int mainBrandId, int brandId)
        {
            // Same at-most-one contract as the overload above, here keyed by main brand id and
            // brand id.
            return _findBrandsQueryHandler.Handle(new FindExtendedBrandsQuery(mainBrandId, brandId, true)).SingleOrDefault();
        }

        public ExtendedBrand GetBrandById(int localBrandId)
        {
            // Looks up by local brand id alone; the result has the same null-or-single contract as
            // the other overloads.
            var findBrandsQuery = new FindExtendedBrandsQuery(localBrandId, true, true);

            return _findBrandsQueryHandler.Handle(findBrandsQuery).SingleOrDefault();
        }

        public IList<ExtendedBrand> GetBrandsByDatabaseName(string databaseName)
        {
            // Unlike GetBrands, the handler's list is returned as it is, without the DisplayOrder
            // sort.
            return _findBrandsQueryHandler.Handle(new FindExtendedBrandsQuery(databaseName));
        }

        public void SaveBrandSettings(IList<CfgBrand> brandSettings)
        {
            _saveBrandSettingsCommandHandler.Handle(new SaveBrandSettingsCommand(brandSettings));
        }

        public IList<Language> GetUniqueLanguages()
        {
            return _getUniqueBrandLanguagesQueryHandler.Handle(new GetUniqueBrandLanguagesQuery());
        }

        public IList<TintingSystemColorant> GetBrandTintingSystemColorants(FindBrandTintingSystemColorantsQuery query)
        {
            return _findTintingSystemColorantHandler.Handle(query);
        }
    }
}
