using System;

public static class TimeSpanExtension
{
	/// <summary>
	/// The span in its largest whole unit, e.g. 90 minutes gives "1 hour" and 3 days "3 days";
	/// under one second gives the "now" text. Units come from TextDatabase (DateTimeExtension IDs).
	/// </summary>
	public static string ToAdaptiveString(this TimeSpan @this, GeoRegion region = GeoRegion.Europe)
	{
		if (@this < TimeSpan.Zero)
			@this = @this.Negate();

		if (@this.TotalSeconds < 1.0)
			return TextDatabase.Localize[DateTimeExtension.NOW];

		if (@this.TotalMinutes < 1.0)
			return Format((int)@this.TotalSeconds, DateTimeExtension.SECOND, DateTimeExtension.SECONDS);

		if (@this.TotalHours < 1.0)
			return Format((int)@this.TotalMinutes, DateTimeExtension.MINUTE, DateTimeExtension.MINUTES);

		if (@this.TotalDays < 1.0)
			return Format((int)@this.TotalHours, DateTimeExtension.HOUR, DateTimeExtension.HOURS);

		if (@this.TotalDays < 7.0)
			return Format((int)@this.TotalDays, DateTimeExtension.DAY, DateTimeExtension.DAYS);

		if (@this.TotalDays < 30.0)
			return Format((int)@this.TotalDays / 7, DateTimeExtension.WEEK, DateTimeExtension.WEEKS);

		return Format((int)@this.TotalDays / 30, DateTimeExtension.MONTH, DateTimeExtension.MONTHS);
	}

	private static string Format(int count, int singularId, int pluralId)
	{
		return string.Format("{0} {1}", count, TextDatabase.Localize[count == 1 ? singularId : pluralId]);
	}
}
