/*
 * Five ordered values, First through Fourth and then Last, numbered zero to four.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public enum DayOccurence
	{
		First,
		Second,
		Third,
		Fourth,
		Last
	}
}
