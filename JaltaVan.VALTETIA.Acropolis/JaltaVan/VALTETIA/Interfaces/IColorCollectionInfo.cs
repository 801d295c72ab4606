/*
 * Describes one collection color. It carries identifiers (collection, color id, names, numbers,
 * category, method) and first-recipe fields (id, date, base paint ids and names). It also holds a
 * reflection spectrum with gloss, and Lab, RGB and dEcmc values for D65/10, A/10 and TL84/10.
 * ReflectionFraction and ColorDisplayName have getters only.
 */
using System;
using JaltaVan.VALTETIA.Acropolis.Results;

namespace JaltaVan.VALTETIA.Interfaces {
	public interface IColorCollectionInfo {
		#region properties
		bool PreferredCollection { get; set; }
		int FirstRecipeID { get; set; }
		DateTime FirstRecipeDate { get; set; }
		int FirstBasePaintID { get; set; }
		string FirstMarketBasePaintName { get; set; }
		double GlossReflection { get; set; }
		double[] Reflection { get; set; }
		double[] ReflectionFraction { get; }
		RGBInfo RGBA_10 { get; set; }
		RGBInfo RGBTL84_10 { get; set; }
		LabInfo LabA10 { get; set; }
		double dEcmcA10 { get; set; }
		double dEcmcTL8410 { get; set; }
		LabInfo LabTL84 { get; set; }

		int CollectionID { get; set; }
		string CollectionName { get; set; }
		string ColorDisplayName { get; }
		string ColorName { get; set; }
		int ColorID { get; set; }
		string ColorNumber1 {get;set;}
		string ColorNumber2 {get;set;}
		LabInfo LabD6510 { get; set; }
		double dEcmcD6510 { get; set; }
		int Category { get; set; }
		string Method { get; set; }
		RGBInfo RGBD65_10 { get; set; }
		#endregion

		#region methods
		/// <summary>
		/// Redeclaring ToString adds no requirement, because every object already provides one.
		/// </summary>
		string ToString();
		#endregion
	}
}
