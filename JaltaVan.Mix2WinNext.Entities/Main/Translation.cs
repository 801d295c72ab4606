/*
 * Holds font and background colour text with two integer properties.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
	public class Translation
	{
		public int ID { get; set; }
		public int Autoinc { get; set; }
		public string FontColor { get; set; }
		public string BackgroundColor { get; set; }
	}
}
