/*
 * Typed reads and writes of the profile's Info string dictionary. Both use the invariant culture,
 * so values round-trip whatever the device locale.
 */
using System;
using System.Globalization;

public static class ProfileExtensions
{
	public static T TryGetInfo<T>(this NetworkModel.Profile profile, string key, T defaultValue)
	{
		string value;
		// A missing dictionary, a missing key or an unparsable value gives defaultValue. Other
		// conversion errors, such as overflow, still throw.
		if (profile.Info == null || !profile.Info.TryGetValue(key, out value))
			return defaultValue;
		try
		{
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}
		catch (FormatException)
		{
			return defaultValue;
		}
	}

	public static void SetInfo<T>(this NetworkModel.Profile profile, string key, T value)
	{
		profile.Info[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
