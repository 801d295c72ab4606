/*
 * A comment text attached to one color collection color by id and navigation.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Entities.User
{
	public class ColorCollectionColorComment
	{
		public int ColorCollectionColorId { get; set; }
		public string Comment { get; set; }
		public virtual ColorCollectionColor ColorCollectionColor { get; set; }
	}
}
