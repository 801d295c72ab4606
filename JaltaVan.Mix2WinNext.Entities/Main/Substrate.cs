/*
 * A named substrate with an optional reflectance by nullable id.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class Substrate
	{
		public int SubstrateId { get; set; }
		public string Name { get; set; }
		public int? ReflectanceId { get; set; }
		public virtual Reflectance Reflectance { get; set; }
	}
}
