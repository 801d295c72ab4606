/*
 * Finds colors for a brand, either through local query handlers or through the injected online
 * color provider, and fills in color family and color sensation from each color's CIE Lab values.
 * Synchronous handlers are wrapped in Task.Run so that every public method returns a task. The
 * most-dispensed and most-recent lists start from delivery records, which FindMatchingColors
 * resolves to colors. It looks in local colors first, then asks the online provider for any
 * deliveries still unmatched, and drops deliveries that match nothing. The results are then
 * ordered by a delivery field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Valviza.ColorClasses;
using JaltaVan.Valviza.ColorClasses.Models;
using JaltaVan.Valviza.ColorSpaces;
using static JaltaVan.Valviza.ColorSpaces.EnumTypes;
using JaltaVan.Valviza.ColorSpaces.Interfaces;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Models.Shared.Colors;
using JaltaVan.Mix2WinNext.Online.Contracts.Models;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts.Models.Deliveries;
using JaltaVan.Mix2WinNext.Services.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using Color = JaltaVan.Valviza.ColorSpaces.Color;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    /// <summary>
    /// Implements IColorProvider itself, but the overloads that take online queries forward to the
    /// injected _colorProvider rather than doing the lookup here.
    /// </summary>
    public class ColorService : IColorService, IColorProvider
    {
        private readonly IColorClassesCalculator _colorMatchingCalculator;

        /// <summary>
        /// Used only for the local path of GetColorByIdAsync.
        /// </summary>
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;

        private readonly IQueryHandler<FindMostDispensedColorsQuery, IList<DeliveryWithAmount>>
            _findMostDispensedColorsQueryHandler;

        private readonly IQueryHandler<FindMostRecentDispensedColorsQuery, IList<Delivery>>
            _findMostRecentDispensedColorsQueryHandler;

        private readonly IAsyncQueryHandler<FindColorsQuery, IList<FoundColor>> _findColorsForBrandQueryHandler;

        private readonly IQueryHandler<FindOwnColorsQuery, IList<FoundColor>> _findOwnColorsQueryHandler;

        private readonly IQueryHandler<FindColorsByColorSampleQuery, IList<FlattenedColorCollectionColor>>
            _findColorsByColorSampleQueryHandler;

        /// <summary>
        /// Serves online lookups: the online overload of FindColorsForBrandAsync, GetColorByIdAsync
        /// when Online or OnlineFallback applies, and colors missing from local results in
        /// FindMatchingColors.
        /// </summary>
        private readonly IColorProvider _colorProvider;

        public ColorService(
            IQueryHandlerInvoker queryHandlerInvoker,
            IColorClassesCalculator colorMatchingCalculator,
            IAsyncQueryHandler<FindColorsQuery, IList<FoundColor>> findColorsForBrandQueryHandler,
            IQueryHandler<FindOwnColorsQuery, IList<FoundColor>> findOwnColorsQueryHandler,
            IQueryHandler<FindColorsByColorSampleQuery, IList<FlattenedColorCollectionColor>>
                findColorsByColorSampleQueryHandler,
            IQueryHandler<FindMostDispensedColorsQuery, IList<DeliveryWithAmount>>
                findMostDispensedColorsQueryHandler,
            IQueryHandler<FindMostRecentDispensedColorsQuery, IList<Delivery>>
                findMostRecentDispensedColorsQueryHandler,
            IColorProvider colorProvider)
        {
            _queryHandlerInvoker = queryHandlerInvoker;
            _colorMatchingCalculator = colorMatchingCalculator;
            _findColorsForBrandQueryHandler = findColorsForBrandQueryHandler;
            _findOwnColorsQueryHandler = findOwnColorsQueryHandler;
            _findColorsByColorSampleQueryHandler = findColorsByColorSampleQueryHandler;
            _findMostDispensedColorsQueryHandler = findMostDispensedColorsQueryHandler;
            _findMostRecentDispensedColorsQueryHandler = findMostRecentDispensedColorsQueryHandler;
            _colorProvider = colorProvider;
        }

        public async Task<IList<FoundColor>> FindColorsForBrandAsync(FindColorsQuery input)
        {
            IList<FoundColor> result = await _findColorsForBrandQueryHandler.HandleAsync(input).ConfigureAwait(false);

            // Local results get color family and sensation added here; the online overload below
            // returns the provider's list without this step.
            return AppendColorFamilyInformation(result);
        }

        public Task<IList<FoundColor>> FindColorsForBrandAsync(FindOnlineColorsQuery query)
        {
            return _colorProvider.FindColorsForBrandAsync(query);
        }

        public Task<IList<FoundColor>> FindOwnColorsAsync(FindOwnColorsQuery query)
        {
            // The handler is synchronous, so Task.Run keeps both the query and the color-class
            // calculation off the caller's thread.
            return Task.Run(
                () => 
                {
                    IList<FoundColor> result = _findOwnColorsQueryHandler.Handle(query);

                    return AppendColorFamilyInformation(result);
                });
        }

        public Task<IList<FlattenedColorCollectionColor>> FindColorsByColorSampleAsync(
            FindColorsByColorSampleQuery query)
        {
            return Task.Run(
                () => _findColorsByColorSampleQueryHandler.Handle(query));
        }

        public async Task<FoundColor> GetColorByIdAsync(GetColorByIdQuery query)
        {
            // When Online is set, the local store is never consulted.
            if (query.Online)
            {
                return await _colorProvider.GetColorByIdAsync(query).ConfigureAwait(false);
            }

            FoundColor result = await _queryHandlerInvoker.InvokeAsync(query).ConfigureAwait(false);

            // The online fallback runs only when the local lookup returned null; with both flags
            // false, a missing color comes back as null.
            if (query.OnlineFallback && result == null)
            {
                result = await _colorProvider.GetColorByIdAsync(query).ConfigureAwait(false);
            }

            return result;
        }

        public async Task<IList<FoundColor>> FindMostDispensedColorsAsync(FindMostDispensedColorsQuery query)
        {
            IList<DeliveryWithAmount> deliveries =
                await Task.Run(() => _findMostDispensedColorsQueryHandler.Handle(query)).ConfigureAwait(false);

            // The casted list holds the same DeliveryWithAmount objects. Each CombinedDelivery
            // keeps the original object, so the cast back in the ordering below cannot fail.
            IList<CombinedDelivery> combinedDeliveries = await FindMatchingColors(query, deliveries.Cast<Delivery>().ToList()).ConfigureAwait(false);

            // Ordering happens after matching, so unmatched deliveries are already gone. For
            // amounts 5, 12 and 3 liters, the colors come back in the order 12, 5, 3.
            return combinedDeliveries
                .OrderByDescending(ccc => ((DeliveryWithAmount)ccc.Delivery).AmountInLiters)
                .Select(t => t.FoundColor)
                .ToList();
        }

        public async Task<IList<FoundColor>> FindMostRecentDispensedColorsAsync(
            FindMostRecentDispensedColorsQuery query)
        {
            IList<Delivery> deliveries =
                await Task.Run(() => _findMostRecentDispensedColorsQueryHandler.Handle(query)).ConfigureAwait(false);

            IList<CombinedDelivery> combinedDeliveries = await FindMatchingColors(query, deliveries.ToList()).ConfigureAwait(false);

            return combinedDeliveries
                .OrderByDescending(t => t.Delivery.DeliveryDate)
                .Select(t => t.FoundColor)
                .ToList();
        }

        private IList<FoundColor> AppendColorFamilyInformation(IList<FoundColor> colors)
        {
            foreach (FoundColor color in colors)
            {
                // Only colors that have all three Lab components are classified; any other color
                // keeps whatever ColorFamily and ColorSensation it already had. The same list
                // instance is changed in place and returned.
                if (color.CieL.HasValue && color.Ciea.HasValue && color.Cieb.HasValue)
                {
                    // The Lab values are read under the D50 illuminant and the 10-degree observer,
                    // which the color-class calculation then relies on.
                    Color colorSpaceColor = new Color(
                        new Lab(color.CieL.Value, color.Ciea.Value, color.Cieb.Value),
                        Illuminants.D50,
                        Observers.CIE10degree);

                    IColorClassesInfo colorClassesInfo = this._colorMatchingCalculator.DetermineColorClasses(colorSpaceColor);

                    color.ColorFamily = colorClassesInfo.ColorFamily;
                    color.ColorSensation = colorClassesInfo.ColorSensation;
                }
            }

            return colors;
        }

        private async Task<IList<CombinedDelivery>> FindMatchingColors(
            FindColorCollectionColorsThroughDeliveriesQuery query,
            IList<Delivery> deliveries)
        {
            // With no deliveries, no query is sent and an empty list is returned.
            if (!deliveries.Any())
            {
                return new List<CombinedDelivery>();
            }

            // Color ids and collection ids are collected as two separate distinct sets, so they
            // lose their pairing. The exact id and collection combination for each delivery is
            // checked by the matching below.
            int[] colorCollectionIds = deliveries.Select(d => d.ColorCollectionId).Distinct().ToArray();
            int[] colorIds = deliveries.Select(d => d.ColorId).Distinct().ToArray();

            IList<FoundColor> allColorCollectionColors = await FindColorsForBrandAsync(
                new FindColorsQuery(
                    query.ExtendedBrand,
                    query.ColorCollectionColorIgnoreOptions.IgnoreColorCollection,
                    query.ColorCollectionColorIgnoreOptions.IgnoreColorNumberTwo,
                    colorIds,
                    colorCollectionIds,
                    int.MaxValue)).ConfigureAwait(false);

            // Typed as IEnumerable so that the Union with the online results can be assigned back
            // to it.
            IEnumerable<FoundColor> colorCollectionColors = allColorCollectionColors;

            // A delivery counts as found when some color has the same ColorId and CollectionId.
            // Name, number one and number two are compared only where the delivery has a non-null
            // value. For example, a delivery with ColorName null and ColorNumber1 "A1" matches a
            // color with any name whose ColorNumberOne is "A1".
            var missingColorDeliveries = deliveries.Where(
                d =>
                    !colorCollectionColors.Any(
                        ccc =>
                            ccc.ColorId == d.ColorId && ccc.CollectionId == d.ColorCollectionId &&
                            (d.ColorName == null || ccc.ColorName == d.ColorName) &&
                            (d.ColorNumber1 == null || ccc.ColorNumberOne == d.ColorNumber1) &&
                            (d.ColorNumber2 == null || ccc.ColorNumberTwo == d.ColorNumber2))).ToList();

            if (missingColorDeliveries.Any())
            {
                // These two lists are built in the same order from the missing deliveries, so
                // index i in both describes one delivery; duplicates are kept.
                List<int> numbers = missingColorDeliveries.Select(nm => nm.ColorId).ToList();
                List<int> numberColorCollectionIds = missingColorDeliveries.Select(nm => nm.ColorCollectionId).ToList();

                IList<FoundColor> onlineColors = await FindColorsForBrandAsync(
                    new FindOnlineColorsQuery(
                        query.ExtendedBrand.Brand.BrandId,
                        null,
                        int.MaxValue,
                        false,
                        false,
                        numbers,
                        numberColorCollectionIds)).ConfigureAwait(false);

                // Union lists the local colors before the online ones and removes entries that
                // compare equal. FirstOrDefault below therefore prefers a local match over an
                // online one.
                colorCollectionColors = colorCollectionColors.Union(onlineColors);
            }

            // Each delivery is paired with the first color that passes the same match rule used
            // for missing deliveries. This gives a null FoundColor when neither the local nor the
            // online lookup found one.
            var result = deliveries.Select(
                d => new CombinedDelivery(
                         d,
                         colorCollectionColors.FirstOrDefault(
                             ccc =>
                                 ccc.ColorId == d.ColorId && ccc.CollectionId == d.ColorCollectionId &&
                                 (d.ColorName == null || ccc.ColorName == d.ColorName) &&
                                 (d.ColorNumber1 == null || ccc.ColorNumberOne == d.ColorNumber1) &&
                                 (d.ColorNumber2 == null || ccc.ColorNumberTwo == d.ColorNumber2)))).ToList();

            // Deliveries without a color are removed, so callers may receive fewer items than
            // there were deliveries.
            return result.Where(t => t.FoundColor != null).ToList();
        }

        /// <summary>
        /// Keeps each delivery next to its resolved color so callers can sort by delivery fields
        /// such as amount or date and then return only the colors.
        /// </summary>
        private class CombinedDelivery
        {
            public CombinedDelivery(Delivery delivery, FoundColor foundcolor)
            {
                this.Delivery = delivery;
                this.FoundColor = foundcolor;
            }

            public Delivery Delivery { get; }

            public FoundColor FoundColor { get; }
        }
    }
}
