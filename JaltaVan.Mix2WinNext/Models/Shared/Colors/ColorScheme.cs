/*
 * Holds six found colors in three named pairs, fixed at construction; every property is get-only,
 * so a scheme cannot change after it is built.
 */
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.Models.Shared.Colors
{
    public class ColorScheme
    {
        public FoundColor Neutral1 { get; }

        public FoundColor Neutral2 { get; }

        public FoundColor Tonal1 { get; }

        public FoundColor Tonal2 { get; }

        public FoundColor Designer1 { get; }

        public FoundColor Designer2 { get; }

        /// <summary>
        /// Arguments map one to one onto the properties in order, and none is checked, so null
        /// entries pass through.
        /// </summary>
        public ColorScheme(FoundColor neutral1, FoundColor neutral2, FoundColor tonal1, FoundColor tonal2, FoundColor designer1, FoundColor designer2)
        {
            Neutral1 = neutral1;
            Neutral2 = neutral2;
            Tonal1 = tonal1;
            Tonal2 = tonal2;
            Designer1 = designer1;
            Designer2 = designer2;
        }
    }
}
