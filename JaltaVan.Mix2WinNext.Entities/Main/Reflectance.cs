/*
 * A reflectance row: CieL, Ciea and Cieb doubles, RGB, Data and Acc text, and two nullable gloss
 * values.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class Reflectance
	{
		public int ReflectanceId { get; set; }
		public double CieL { get; set; }
		public double Ciea { get; set; }
		public double Cieb { get; set; }
		public string Rgb { get; set; }
		public string Data { get; set; }
		public string Acc { get; set; }
		public double? GlossDataColor { get; set; }
		public double? Gloss2014 { get; set; }
	}
}
