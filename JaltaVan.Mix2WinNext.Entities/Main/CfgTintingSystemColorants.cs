/*
 * One link row pairing a tinting system id with a colorant id.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class CfgTintingSystemColorants
	{
		public int TintingSystemId { get; set; }
		public int ColorantId { get; set; }
	}
}
