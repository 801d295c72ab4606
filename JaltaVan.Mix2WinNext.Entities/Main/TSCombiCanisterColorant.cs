/*
 * Assigns a colorant id to a canister within one TSCombiId.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class TSCombiCanisterColorant
	{
		public int TSCombiId { get; set; }
		public int CanisterId { get; set; }
		public int ColorantId { get; set; }
	}
}
