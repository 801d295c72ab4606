/*
 * Extends IUdcpDispenseJob with the data kept for a recorded dispense: customer, recipe, brand
 * entities, colour ids and names, CIE L*a*b* values, reflections and references. The entity
 * members are read-only through this interface. Only the implementing class exposes their setters.
 */
using JaltaVan.Valviza.Standards;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Entities.User;

namespace JaltaVan.Mix2WinNext.Entities.Dispense
{
	public interface IHistoryUdcpDispenseJob : IUdcpDispenseJob
	{
		/// <summary>
		/// DeliveryId is settable through the interface, unlike the other ids.
		/// </summary>
		int DeliveryId { get; set; }
		Customer Customer { get; }
		int? RecipeId { get; }
		ExtendedBrand Brand { get; }
		Product Product { get; }
		Cansize Cansize { get; }
		ProductBasepaint ProductBasepaint { get; }
		int? ColorId { get; }
		string ColorName { get; set; }
		string ColorNumber1 { get; set; }
		string ColorNumber2 { get; set; }
		int? ColorCollectionId { get; set; }
		string ColorCollectionName { get; set; }
		string Comment { get; set; }
		string OrderReference { get; set; }
		bool RecoveredAndCorrected { get; set; }
		string Rgb { get; set; }
		double CieL { get; set; }
		double Ciea { get; set; }
		double Cieb { get; set; }
		string SapArticleId { get; set; }
		Reflections Reflections { get; set; }
		Reflections OriginalReflections { get; set; }
	}
}
