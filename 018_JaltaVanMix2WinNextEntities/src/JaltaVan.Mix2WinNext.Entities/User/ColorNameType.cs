namespace JaltaVan.Mix2WinNext.Entities.User
{
	public enum ColorNameTypeId
	{
		ColorName = 1,
		ColorNumber = 2,
	}
}
