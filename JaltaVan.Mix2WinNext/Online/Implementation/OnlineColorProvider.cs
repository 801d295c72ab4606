/*
 * Searches the colours of a brand through the online API and turns each returned Color element
 * into a FoundColor marked as online. When the Music setting for online colour search is off, the
 * search is skipped and returns an empty list. The base class CallAsync handles the URL, the login
 * and the token. GetColorByIdAsync reuses the same search, narrowed to one colour id and one
 * collection id, and then picks a single result.
 */
namespace JaltaVan.Mix2WinNext.Online.Implementation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.Extensions;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;
    using JaltaVan.Mix2WinNext.Online.Contracts.Authorization;
    using JaltaVan.Mix2WinNext.Online.Contracts.Models;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts;
    using JaltaVan.Mix2WinNext.Services.Implementations.Online;

    /// <summary>
    /// Finds the colours of a brand online, when the Music setting "Allow online color search" allows it.
    /// </summary>
    public class OnlineColorProvider : OnlineProvider, IColorProvider
    {
        public OnlineColorProvider(IAuthorizationService authorizationService, IQueryHandler<IList<CfgMusicSetting>> findMusicSettingsQueryHandler, OnlineSettings onlineSettings, ILogger logger)
            : base(authorizationService, findMusicSettingsQueryHandler, onlineSettings, logger)
        {
        }

        public async Task<IList<FoundColor>> FindColorsForBrandAsync(FindOnlineColorsQuery query)
        {
            // The setting is read again on each call.
            if (!this.FindMusicSettingsQueryHandler.Handle().GetSettingAsBoolean(Settings.MUSICENABLEONLINECOLORSEARCH))
            {
                return new List<FoundColor>();
            }

            // Parameters are sent as name/value pairs in this order. The id lists go as
            // comma-separated text, e.g. [3, 7] becomes "3,7", and an empty list becomes an empty
            // value.
            var result = await this.CallAsync(
                "FindColors",
                "brandId", query.BrandId,
                "colorName", query.ColorName,
                "maximumResults", query.MaximumResults,
                "ignoreColorCollection", query.IgnoreColorCollection,
                "ignoreColorNumberTwo", query.IgnoreColorNumberTwo,
                "colorIds", string.Join(",", query.ColorIds),
                "colorCollectionIds", string.Join(",", query.ColorCollectionIds)).ConfigureAwait(false);

            // A null result (no API URL, no login or a failed call) gives the same empty list as a
            // reply with no Color elements.
            return result?.Elements("Color").Select(c => (FoundColor)new OnlineColor(c, query.BrandId)).ToList() ?? new List<FoundColor>();
        }

        public async Task<FoundColor> GetColorByIdAsync(GetColorByIdQuery query)
        {
            // Uses no colour name, int.MaxValue as the result limit and both ignore flags off, so
            // the only narrowing comes from the single colour id and collection id.
            var colors = await this.FindColorsForBrandAsync(new FindOnlineColorsQuery(query.Brand.Brand.BrandId, null, int.MaxValue, false, false, new List<int> { query.ColorId }, new List<int> { query.ColorCollectionId })).ConfigureAwait(false);

            // A ColorCollectionColorId of 0 accepts the first colour returned; any other value
            // needs an exact match. The result is null when nothing matches or the search was
            // skipped.
            return colors.FirstOrDefault(c => query.ColorCollectionColorId == 0 || c.ColorCollectionColorId == query.ColorCollectionColorId);
        }

        private class OnlineColor : FoundColor
        {
            /// <summary>
            /// The integer attributes must be present or their casts throw; the string and double?
            /// attributes become null when absent. The brand id of the collection comes from the
            /// caller, not from the element.
            /// </summary>
            public OnlineColor(XElement color, int brandId)
            {
                this.Origin = ColorOrigin.Online;
                this.ColorCollectionColorId = (int)color.Attribute("ColorCollectionColorId");
                this.CollectionId = (int)color.Attribute("ColorCollectionId");
                this.ColorCollectionName = (string)color.Attribute("ColorCollectionName");
                this.ColorId = (int)color.Attribute("ColorId");
                this.ColorName = (string)color.Attribute("ColorName");
                this.ColorNumberOne = (string)color.Attribute("ColorNumberOne");
                this.ColorNumberTwo = (string)color.Attribute("ColorNumberTwo");
                this.Rgb = (string)color.Attribute("Rgb");
                this.CieL = (double?)color.Attribute("CieL");
                this.Ciea = (double?)color.Attribute("Ciea");
                this.Cieb = (double?)color.Attribute("Cieb");
                this.ColorCollection = new BrandColorCollection { BrandId = brandId, ColorCollectionId = this.CollectionId, Name = this.ColorCollectionName };
            }
        }
    }
}
