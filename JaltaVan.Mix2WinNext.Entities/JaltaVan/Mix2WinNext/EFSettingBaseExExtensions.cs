using System;
using System.Globalization;
using JaltaVan.Mix2WinNext.Entities;

namespace JaltaVan.Mix2WinNext
{
	/// <summary>
	/// The current value of an option row (EFSettingBaseEx) as a type; a missing row (null) gives the default value.
	/// In the root namespace so that every caller finds it.
	/// </summary>
	public static class EFSettingBaseExExtensions
	{
		/// <summary>
		/// Returns the current value as boolean ("Yes"/"No" or "True"/"False"), or the specified default value.
		/// </summary>
		public static bool AsBool(this EFSettingBaseEx setting, bool defaultValue = false)
		{
			// Yes and No are checked first, ignoring case, before the true or false parse.
			if (string.Equals(setting?.CurrentValue, "Yes", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			if (string.Equals(setting?.CurrentValue, "No", StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}

			// bool.TryParse accepts "true" or "false" in any case; other text such as "1" gives
			// the default.
			return bool.TryParse(setting?.CurrentValue, out var value) ? value : defaultValue;
		}

		/// <summary>
		/// Returns the current value as integer, or the specified default value.
		/// </summary>
		public static int AsInt(this EFSettingBaseEx setting, int defaultValue = 0)
		{
			// Invariant culture: "1,000" and "1.5" fail and give the default.
			return int.TryParse(setting?.CurrentValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
		}

		/// <summary>
		/// Returns the current value as long, or the specified default value.
		/// </summary>
		public static long AsLong(this EFSettingBaseEx setting, long defaultValue = 0)
		{
			return long.TryParse(setting?.CurrentValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
		}

		/// <summary>
		/// Returns the current value as double, or the specified default value.
		/// </summary>
		public static double AsDouble(this EFSettingBaseEx setting, double defaultValue = 0.0)
		{
			// Always uses a period: "1.5" gives 1.5 on every machine, while "1,5" gives the
			// default.
			return double.TryParse(setting?.CurrentValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
		}

		/// <summary>
		/// Returns the current value, or the specified default value when there is none.
		/// </summary>
		public static string AsString(this EFSettingBaseEx setting, string defaultValue = null)
		{
			// An empty CurrentValue is returned as is; only null gives the default.
			return setting?.CurrentValue ?? defaultValue;
		}
	}
}
