/*
 * Declares the contract for a product database. After Connect, which takes a flag to disable
 * constraints, it answers per brand and product: whether the product is complete, the Product
 * itself and the PhysicalModel for a base paint. It also exposes per-base-paint gloss corrections,
 * Saunderson K1, K2 and alpha values, film thickness and penalties, and maps paste and base paint
 * names to ids in both directions. It also returns K/S data and absorption and background
 * reflection arrays.
 */
using JaltaVan.VALTETIA.Acropolis.Databases.Productbank;
using JaltaVan.VALTETIA.Acropolis.Enumerations;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis.Databases {
	public interface IProductDatabase {
		void Connect(bool disableConstraints);
		string GetVersionInfo();
		bool IsProductComplete(int brandID, int productID);
		Product GetProduct(int brandID, int productID);
		PhysicalModel GetPhysicalModel(int brandID, int productID, int basePaintID);
		int BrandId { get; }
		int ProductId { get; }

		double GetGlossCorrection(int basepaintId);
		double GetGlossCorrectionNotReset(int basepaintId);
		double GetSaundersonK1(int basepaintId);
		double GetSaundersonK2(int basepaintId);
		double GetSaundersonAlpha(int basepaintId);
		double GetOriginalSaundersonAlpha(int basepaintId);
		
		int GetFilmThickness(int basepaitnId);
		string GetPasteName(int pasteID);
		int[] GetPasteIds();

		int[] GetBasePaintIDs();

		string GetBasePaintName(int basepaintID);
		int GetPasteID(string pasteName);
		int GetBasePaintID(string basepaintName);

		string DriverAssembly { get; }

		bool IsValidRecipe(IRecipe recipe);
		bool ShouldDisableConstraints { get; }

		double GetBasepaintDqPenalty(int basepaintId);
		double GetPasteDqPenalty(int pasteId);
		/// <summary>
		/// The returned KSData is a nested dictionary keyed by ingredient type, then an int id,
		/// then K or S.
		/// </summary>
		KSData GetKS(int basePaintId);

		double[] GetSabs(int BasePaintID);
		double[] GetDarkBackground(int BasePaintID);
		double[] GetLightBackground(int BasePaintID);

		ReflectionsInfo[] GetBackGrounds(int BasePaintID);
	}
}
