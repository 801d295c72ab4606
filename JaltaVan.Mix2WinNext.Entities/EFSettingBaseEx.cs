namespace JaltaVan.Mix2WinNext.Entities
{
	/// <summary>
	/// Base of the option rows of the main database (an option name with its current value, stored as text).
	/// </summary>
	public class EFSettingBaseEx
	{
		/// <summary>
		/// CurrentValue is text; read it through the As extension methods of
		/// EFSettingBaseExExtensions.
		/// </summary>
		public string OptionName { get; set; }
		public string CurrentValue { get; set; }
		public string InputData { get; set; }
		public string InputType { get; set; }
		public short UserLevel { get; set; }
		public string DataType { get; set; }
		public bool Valid { get; set; }
	}
}
