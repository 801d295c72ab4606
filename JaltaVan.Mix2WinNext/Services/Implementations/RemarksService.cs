/*
 * Returns remark names for a brand, product, colour-collection colour or recipe in the user's
 * chosen language. The constructor resolves that language once. It reads the language setting,
 * matches its current value by name against the brands service's unique languages, and stores the
 * id. Each public method fetches remarks through its own handler, asks GetAvailableLanguageId
 * which id to filter on, and flattens the remarks' names to that language. A later change of the
 * setting is not seen by an existing instance.
 */
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using Language = JaltaVan.Mix2WinNext.Database.Brand.Entities.Language;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class RemarksService : IRemarksService
    {
        private readonly IQueryHandler<GetBrandRemarksQuery, IList<Remark>> _getBrandRemarksQueryHandler;
        private readonly IQueryHandler<FindProductsRemarksQuery, IList<Remark>> _findProductRemarksQueryHandler;
        private readonly IQueryHandler<GetColorCollectionColorRemarksQuery, IList<Remark>> _getColorCollectionColorRemarksHandler;
        private readonly IQueryHandler<GetRecipeRemarksQuery, IList<Remark>> _getRecipeRemarksHandler;
        private readonly IBrandsService _brandsService;
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// This stays null when the setting is missing or names no known language. It is read
        /// through LanguageId, which turns null into -1.
        /// </summary>
        private int? _languageId;

        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "Reviewed. Suppression is OK here.")]
        public RemarksService(IQueryHandler<GetBrandRemarksQuery, IList<Remark>> getBrandRemarksQueryHandler,
                              IQueryHandler<FindProductsRemarksQuery, IList<Remark>> findProductRemarksQueryHandler,
                              IQueryHandler<GetColorCollectionColorRemarksQuery, IList<Remark>> getColorCollectionColorRemarksHandler,
                              IQueryHandler<GetRecipeRemarksQuery, IList<Remark>> getRecipeRemarksHandler,
                              IBrandsService brandsService,
                              ISettingsService settingsService)
        {
            _getBrandRemarksQueryHandler = getBrandRemarksQueryHandler;
            _findProductRemarksQueryHandler = findProductRemarksQueryHandler;
            _getColorCollectionColorRemarksHandler = getColorCollectionColorRemarksHandler;
            _getRecipeRemarksHandler = getRecipeRemarksHandler;
            _brandsService = brandsService;
            _settingsService = settingsService;
            // This runs during construction, so the brands and settings services must already be
            // usable when this service is created.
            var uniqueLanguages = _brandsService.GetUniqueLanguages();
            CfgGeneralSetting selectedLanguage = _settingsService.GetGeneralSetting(Settings.GENERALOPTIONMIXMANLANGUAGE);
            if (selectedLanguage != null)
            {
                // The match is an exact, case-sensitive string comparison, and the first match
                // wins if two languages share a name.
                Language language = uniqueLanguages.FirstOrDefault(e => e.Name == selectedLanguage.CurrentValue);
                if (language != null)
                {
                    _languageId = language.LanguageId;
                }
            }
        }

        public IList<RemarkName> GetBrandRemarks([NotNull] Entities.General.ExtendedBrand brand)
        {
            IList<Remark> remarks = _getBrandRemarksQueryHandler.Handle(new GetBrandRemarksQuery(brand));
            int languageId = GetAvailableLanguageId(remarks);
            // An empty remarks list makes GetAvailableLanguageId return -1, which gives an empty
            // result list here.
            return remarks.SelectMany(r => r.RemarkNames).Where(rn => rn.LanguageId == languageId).ToList();
        }

        public IList<RemarkName> GetProductRemarks([NotNull] Entities.General.ExtendedBrand brand, [NotNull] Product product)
        {
            IList<Remark> remarks = _findProductRemarksQueryHandler.Handle(new FindProductsRemarksQuery(brand, product));
            int languageId = GetAvailableLanguageId(remarks);
            return remarks.SelectMany(r => r.RemarkNames).Where(rn => rn.LanguageId == languageId).ToList();
        }

        public IList<RemarkName> GetColorCollectionColorRemarks([NotNull] Entities.General.ExtendedBrand brand, int colorCollectionColorId)
        {
            IList<Remark> remarks = _getColorCollectionColorRemarksHandler.Handle(new GetColorCollectionColorRemarksQuery(brand, colorCollectionColorId));
            int languageId = GetAvailableLanguageId(remarks);
            return remarks.SelectMany(r => r.RemarkNames).Where(rn => rn.LanguageId == languageId).ToList();
        }

        public IList<RemarkName> GetRecipeRemarks([NotNull] Entities.General.ExtendedBrand brand, int recipeId, int productBasepaintId)
        {
            IList<Remark> remarks = _getRecipeRemarksHandler.Handle(new GetRecipeRemarksQuery(brand, recipeId, productBasepaintId));
            int languageId = GetAvailableLanguageId(remarks);
            return remarks.SelectMany(r => r.RemarkNames).Where(rn => rn.LanguageId == languageId).ToList();
        }

        /// <summary>
        /// Returns the chosen id only if at least one remark name uses it, otherwise -1. Example:
        /// with chosen id 3 and names in languages 1 and 3, the result is 3. With names only in
        /// language 1, the result is -1. The callers' filter then keeps only names stored with
        /// LanguageId -1, and no other language is used as a fallback.
        /// </summary>
        private int GetAvailableLanguageId(IList<Remark> remarks)
        {
            if (!remarks.SelectMany(r => r.RemarkNames.Where(rn => rn.LanguageId == LanguageId)).Any())
            {
                return -1;
            }

            return LanguageId;
        }

        private int LanguageId => _languageId ?? -1;
    }
}
