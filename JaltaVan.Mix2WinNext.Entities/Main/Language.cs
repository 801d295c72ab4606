/*
 * One language: ISO code, name, table and font text, a validity flag, and nullable ids, code page
 * and character set numbers.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class Language
	{
		public string IsoCode { get; set; }
		public int? LanguageId { get; set; }
		public string Name { get; set; }
		public string Table { get; set; }
		public string Font { get; set; }
		public int? SublanguageId { get; set; }
		public int? LanguageGroupId { get; set; }
		public int? CodePage { get; set; }
		public int? CharSet { get; set; }
		public bool Valid { get; set; }
	}
}
