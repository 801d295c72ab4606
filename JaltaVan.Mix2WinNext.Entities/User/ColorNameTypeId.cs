/*
 * Numbering starts at 1. Name and UserName equal ColorName, and Numerical and Simple equal
 * ColorNumber.
 */
namespace JaltaVan.Mix2WinNext.Entities.User
{
	public enum ColorNameTypeId
	{
		ColorName = 1,
		ColorNumber = 2,
		Name = ColorName,
		Numerical = ColorNumber,
		UserName = ColorName,
		Simple = ColorNumber,
	}
}
