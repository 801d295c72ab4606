using System;
using System.Globalization;

namespace JaltaVan.Mix2WinNext.Entities
{
	/// <summary>
	/// Base of the option rows of the main database (an option name with its current value, stored as text).
	/// </summary>
	public class EFSettingBaseEx
	{
		public string OptionName { get; set; }
		public string CurrentValue { get; set; }
		public string InputData { get; set; }
		public string InputType { get; set; }
		public short UserLevel { get; set; }
		public string DataType { get; set; }
		public bool Valid { get; set; }

		/// <summary>
		/// Returns the current value as boolean ("Yes"/"No" or "True"/"False"), or the specified default value.
		/// </summary>
		public bool AsBool(bool defaultValue = false)
		{
			if (string.Equals(CurrentValue, "Yes", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			if (string.Equals(CurrentValue, "No", StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}

			return bool.TryParse(CurrentValue, out var value) ? value : defaultValue;
		}

		/// <summary>
		/// Returns the current value as integer, or the specified default value.
		/// </summary>
		public int AsInt(int defaultValue = 0)
		{
			return int.TryParse(CurrentValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
		}

		/// <summary>
		/// Returns the current value as long, or the specified default value.
		/// </summary>
		public long AsLong(long defaultValue = 0)
		{
			return long.TryParse(CurrentValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
		}

		/// <summary>
		/// Returns the current value as double, or the specified default value.
		/// </summary>
		public double AsDouble(double defaultValue = 0.0)
		{
			return double.TryParse(CurrentValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
		}

		/// <summary>
		/// Returns the current value, or the specified default value when there is none.
		/// </summary>
		public string AsString(string defaultValue = null)
		{
			return CurrentValue ?? defaultValue;
		}
	}
}
