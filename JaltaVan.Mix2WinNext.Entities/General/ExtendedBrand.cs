using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.Entities.General
{
	/// <summary>
	/// A brand of the main database (<see cref="CfgBrand"/>) joined with its brand database entry (<see cref="Database.Brand.Entities.Brand"/>).
	/// </summary>
	public class ExtendedBrand
	{
		/// <summary>
		/// IsOwnColors looks only at MainBrand, so it is false when MainBrand is null.
		/// </summary>
		public CfgBrand MainBrand { get; set; }
		public Brand Brand { get; set; }

		/// <summary>
		/// Gets a value indicating whether this is the own colors brand (the user database, brand id 0 or less in the main database).
		/// </summary>
		public bool IsOwnColors => MainBrand != null && MainBrand.BrandId <= 0;
	}
}
