/*
 * Holds a list of colorant usages, which is empty when the set is built without arguments.
 */
using System.Collections.Generic;
using System.Linq;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Acropolis
{
    public class ColorantSet
    {
        public ColorantSet()
        {
            Colorants = new List<ColorantUsage>();
        }

        public ColorantSet(IEnumerable<ColorantUsage> colorants)
        {
            // ToList copies the input into a new list, and a null sequence throws
            // ArgumentNullException.
            Colorants = colorants.ToList();
        }

        public List<ColorantUsage> Colorants { get; }
    }
}
