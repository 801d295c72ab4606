/*
 * Ties one delivery id to a reflectance row by id and navigation.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Entities.User
{
	public class DeliveryReflectance
	{
		public int DeliveryId { get; set; }
		public int ReflectanceId { get; set; }
		public virtual Reflectance Reflectance { get; set; }
	}
}
