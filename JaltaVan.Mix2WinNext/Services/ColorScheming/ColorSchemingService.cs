/*
 * Builds a six-colour scheme for a selected brand colour: two neutral, two tonal and two designer
 * colours. The FoundColor overload first loads stored complementary colours. Only when some are
 * missing and the colour has Lab values does it compute a full scheme, using the results just for
 * the empty slots. The Lab overload asks the calculator for six target colours, queries the
 * brand's colours near each target and keeps the one with the smallest CIEDE2000 difference.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Valviza.ColorSpaces;
using JaltaVan.Valviza.ColorSpaces.Comparers.Interfaces;
using static JaltaVan.Valviza.ColorSpaces.EnumTypes;
using JaltaVan.Valviza.ColorSpaces.Interfaces;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Models.Shared.Colors;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.ColorScheming;

namespace JaltaVan.Mix2WinNext.Services.ColorScheming
{
    public class ColorSchemingService : IColorSchemingService
    {
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;
        private readonly IColorSchemeCalculator _colorSchemingCalculator;
        private readonly IdE2000Comparer _deltaEComparer;

        public ColorSchemingService(
            IQueryHandlerInvoker queryHandlerInvoker,
            IColorSchemeCalculator colorSchemingCalculator,
            IdE2000Comparer deltaEComparer)
        {
            _colorSchemingCalculator = colorSchemingCalculator;
            _deltaEComparer = deltaEComparer;
            _queryHandlerInvoker = queryHandlerInvoker;
        }

        public async Task<ColorScheme> GetSchemedColorsAsync(ExtendedBrand brand, FoundColor selectedColor)
        {
            // Stored matches come first, and a full set of six is returned without any
            // calculation.
            var colorScheme =
                await _queryHandlerInvoker.InvokeAsync(new FindComplimentaryColorsQuery(brand, selectedColor.ColorCollectionColorId)).ConfigureAwait(false);

            if (colorScheme.Neutral1 != null && colorScheme.Neutral2 != null && colorScheme.Tonal1 != null && colorScheme.Tonal2 != null && colorScheme.Designer1 != null && colorScheme.Designer2 != null)
            {
                return colorScheme;
            }

            // Without Lab values nothing can be calculated, so the scheme is returned as loaded,
            // with its missing slots still null.
            if (!selectedColor.HasLabValues)
            {
                return colorScheme;
            }

            // All six colours are calculated even when only one slot is missing. Stored colours
            // are kept over calculated ones below.
            var calculatedColorScheme =
              await GetSchemedColorsAsync(brand, selectedColor.CieL.Value, selectedColor.Ciea.Value, selectedColor.Cieb.Value).ConfigureAwait(false);

            var neutral1 = colorScheme.Neutral1 ?? calculatedColorScheme.Neutral1;
            var neutral2 = colorScheme.Neutral2 ?? calculatedColorScheme.Neutral2;
            var tonal1 = colorScheme.Tonal1 ?? calculatedColorScheme.Tonal1;
            var tonal2 = colorScheme.Tonal2 ?? calculatedColorScheme.Tonal2;
            var designer1 = colorScheme.Designer1 ?? calculatedColorScheme.Designer1;
            var designer2 = colorScheme.Designer2 ?? calculatedColorScheme.Designer2;

            return new ColorScheme(neutral1, neutral2, tonal1, tonal2, designer1, designer2);
        }

        public async Task<ColorScheme> GetSchemedColorsAsync(ExtendedBrand brand, double cieL, double ciea, double cieb)
        {
            // The Lab values are wrapped in a Color with illuminant A and the 2-degree observer so
            // the calculator can derive scheme colours from it.
            var color = new Color(new Lab(cieL, ciea, cieb), Illuminants.A, Observers.CIE2degree, 400, 20, 16, RGBCalculationMatrices.EASYRGB_2);

            // Each calculator call returns a pair, unpacked into the first and second colour of
            // that scheme.
            var calculated = _colorSchemingCalculator.CalculateNeutralSchemeColors(color);
            var calculatedNeutral1 = calculated.Item1;
            var calculatedNeutral2 = calculated.Item2;

            calculated = _colorSchemingCalculator.CalculateTonalSchemeColors(color);
            var calculatedTonal1 = calculated.Item1;
            var calculatedTonal2 = calculated.Item2;

            calculated = _colorSchemingCalculator.CalculateDesignerSchemeColors(color);
            var calculatedDesigner1 = calculated.Item1;
            var calculatedDesigner2 = calculated.Item2;

            // The six lookups are awaited one after another. Each one queries the brand's colours
            // near one calculated Lab value for the owner type id in Constants.
            var neutral1Colors =
              await GetClosestColorsAsync(calculatedNeutral1.Lab, brand).ConfigureAwait(false);
            var neutral2Colors =
              await GetClosestColorsAsync(calculatedNeutral2.Lab, brand).ConfigureAwait(false);
            var tonal1Colors = await GetClosestColorsAsync(calculatedTonal1.Lab, brand).ConfigureAwait(false);
            var tonal2Colors = await GetClosestColorsAsync(calculatedTonal2.Lab, brand).ConfigureAwait(false);
            var designer1Colors = await GetClosestColorsAsync(calculatedDesigner1.Lab, brand).ConfigureAwait(false);
            var designer2Colors = await GetClosestColorsAsync(calculatedDesigner2.Lab, brand).ConfigureAwait(false);

            // A slot stays null when its lookup returned no colour with Lab values.
            var neutral1 = GetClosestColor(neutral1Colors, calculatedNeutral1.Lab);
            var neutral2 = GetClosestColor(neutral2Colors, calculatedNeutral2.Lab);
            var tonal1 = GetClosestColor(tonal1Colors, calculatedTonal1.Lab);
            var tonal2 = GetClosestColor(tonal2Colors, calculatedTonal2.Lab);
            var designer1 = GetClosestColor(designer1Colors, calculatedDesigner1.Lab);
            var designer2 = GetClosestColor(designer2Colors, calculatedDesigner2.Lab);

            return new ColorScheme(neutral1, neutral2, tonal1, tonal2, designer1, designer2);
        }

        private FoundColor GetClosestColor(IEnumerable<FoundColor> nearestColors, ILab calculatedLab)
        {
            // Colours without Lab values are skipped, and the rest are ranked by CIEDE2000
            // distance to the target. The closest is returned, or null when none remain.
            return nearestColors.Where(fc => fc.HasLabValues).Select(fc =>
            {
                var lab = new Lab(fc.CieL.Value, fc.Ciea.Value, fc.Cieb.Value);
                return new { deltaE2000 = _deltaEComparer.de2000(calculatedLab, lab), color = fc };
            }).OrderBy(s => s.deltaE2000).FirstOrDefault()?.color;
        }

        private Task<List<FoundColor>> GetClosestColorsAsync(ILab lab, ExtendedBrand brand)
        {
            return _queryHandlerInvoker.InvokeAsync(new FindColorsByLabQuery(brand, lab.CieL, lab.Ciea, lab.Cieb, Constants.JaltaVanOwnerTypeId));
        }
    }
}
