/*
 * Declares a factory that returns an IProductDatabase for a brand, product, name, constraint flag
 * and parameter set.
 */
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis.Databases {
	public interface IProductDatabaseFactory {
		#region methods	
		IProductDatabase GetProductDatabase(int brandId, int productId, string name, bool disableConstraints, IAcropolisParameters parameters);
		#endregion
	}
}
