/*
 * Stores K and S spectra as arrays, nested by ingredient type, then an int key, then KSType.
 */
using System.Collections.Generic;
using JaltaVan.VALTETIA.Acropolis.Enumerations;

namespace JaltaVan.VALTETIA.Acropolis.Databases {
	public class KSData: Dictionary<IngredientType, Dictionary<int, Dictionary<KSType, double[]>>>{}
}
