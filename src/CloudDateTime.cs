using System;
using System.Globalization;

/// <summary>
/// Date and time as the cloud sees it. No time server is known to this build, so the clock of
/// the device is used.
/// </summary>
public static class CloudDateTime
{
	public static DateTime UtcNow
	{
		get { return DateTime.UtcNow; }
	}

	public static DateTime Today
	{
		get { return DateTime.Today; }
	}

	/// <summary>
	/// Reads a UTC time as the server writes it, "yyyy-MM-dd HH:mm:ss".
	/// </summary>
	public static bool TryParseUtc(string text, out DateTime result)
	{
		return DateTime.TryParseExact(text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out result);
	}
}
