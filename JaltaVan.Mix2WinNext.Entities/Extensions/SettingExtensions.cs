using System;
using System.Collections.Generic;
using System.Linq;

using JaltaVan.Mix2WinNext.Common;

namespace JaltaVan.Mix2WinNext.Entities.Extensions
{
	public static class SettingExtensions
	{
		/// <summary>
		/// Returns the boolean setting with the specified option name.
		/// </summary>
		/// <param name="settings">The settings.</param>
		/// <param name="optionName">Name of the option.</param>
		/// <remarks>
		/// When no settings are found with the specified name, true is returned as default.
		/// </remarks>
		public static bool GetSettingAsBoolean(this IEnumerable<EFSettingBaseEx> settings, string optionName)
		{
			// A missing setting counts as enabled.
			return settings.GetSettingAsBoolean(optionName, true);
		}

		/// <summary>
		/// Returns the boolean setting with the specified option name.
		/// </summary>
		/// <param name="settings">The settings.</param>
		/// <param name="optionName">Name of the option.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <exception cref="ArgumentNullException">optionName</exception>
		/// <remarks>
		/// When no settings are found with the specified name, the specified <paramref name="defaultValue" /> is returned as default.
		/// </remarks>
		public static bool GetSettingAsBoolean(this IEnumerable<EFSettingBaseEx> settings, string optionName, bool defaultValue)
		{
			optionName.ThrowArgumentNullIfNull(nameof(optionName));

			// The first case-insensitive match wins and later duplicates are ignored. A setting
			// with a null OptionName throws, and an absent match yields defaultValue.
			return settings.FirstOrDefault(s => s.OptionName.Equals(optionName, StringComparison.InvariantCultureIgnoreCase))?.AsBool(defaultValue) ?? defaultValue;
		}
	}
}
