/*
 * Turns DateTime values into localized text and converts them to and from epoch seconds. The
 * integer constants are keys into TextDatabase.Localize, which supplies both the relative-day
 * words and the date and time patterns. DateFormatString and TimeFormatString pick a pattern key
 * from TextDatabase.Language and a GeoRegion, and the To…String methods pass that pattern to
 * DateTime.ToString. The relative forms compare calendar days with CloudDateTime.Today.
 * ToTimeFromDateString hands the gap between two instants to ToAdaptiveString.
 */
using System;
using UnityEngine;

public static class DateTimeExtension
{
    /// <summary>
    /// Each constant is only used as a key into TextDatabase.Localize. SUNDAY to SATURDAY are
    /// consecutive and follow DayOfWeek order (Sunday is 0), so SUNDAY + (int)DayOfWeek picks the
    /// matching weekday key.
    /// </summary>
    public const int NOW = 99900500;
    public const int X_Y_AGO = 99900501;
    public const int TODAY = 99900502;
    public const int YESTERDAY = 99900503;
    public const int TOMORROW = 99900504;
    public const int SECOND = 99900505;
    public const int SECONDS = 99900506;
    public const int MINUTE = 99900507;
    public const int MINUTES = 99900508;
    public const int HOUR = 99900509;
    public const int HOURS = 99900510;
    public const int DAY = 99900511;
    public const int DAYS = 99900512;
    public const int WEEK = 99900513;
    public const int WEEKS = 99900514;
    public const int MONTH = 99900515;
    public const int MONTHS = 99900516;
    public const int DAY_AGO = 99900517;
    public const int DAYS_AGO = 99900518;
    public const int WEEK_AGO = 99900519;
    public const int WEEKS_AGO = 99900520;
    public const int MONTH_AGO = 99900521;
    public const int MONTHS_AGO = 99900522;
    public const int YEAR_AGO = 99900523;
    public const int YEARS_AGO = 99900524;
    public const int SUNDAY = 99900600;
    public const int MONDAY = 99900601;
    public const int TUESDAY = 99900602;
    public const int WEDNESDAY = 99900603;
    public const int THURSDAY = 99900604;
    public const int FRIDAY = 99900605;
    public const int SATURDAY = 99900606;
    public const int TIME_INVARIANT = 99900200;
    public const int TIME_ENGLISH_EUROPE = 99900201;
    public const int TIME_ENGLISH_AMERICA = 99900202;
    public const int TIME_GERMAN = 99900203;
    public const int TIME_FRENCH_EUROPE = 99900204;
    public const int TIME_FRENCH_CANADA = 99900205;
    public const int TIME_ITALIAN = 99900206;
    public const int TIME_SPANISH_EUROPE = 99900207;
    public const int TIME_SPANISH_AMERICA = 99900208;
    public const int TIME_RUSSIAN = 99900209;
    public const int TIME_JAPANESE = 99900210;
    public const int TIME_CHINESE = 99900211;
    public const int TIME_KOREAN = 99900212;

    /// <summary>
    /// DateTime subtraction ignores Kind, so epoch conversions treat any value as if it were on the
    /// same clock as this UTC start.
    /// </summary>
    public static readonly DateTime EpochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    /// <summary>
    /// Every DATE_ pair holds the long-format key at index 0 and the short-format key at index 1,
    /// which matches the index chosen in DateFormatString.
    /// </summary>
    public static readonly int[] DATE_INVARIANT = { 99900000, 99900100 };
    public static readonly int[] DATE_ENGLISH_EUROPE = { 99900001, 99900101 };
    public static readonly int[] DATE_ENGLISH_AMERICA = { 99900002, 99900102 };
    public static readonly int[] DATE_GERMAN = { 99900003, 99900103 };
    public static readonly int[] DATE_FRENCH_EUROPE = { 99900004, 99900104 };
    public static readonly int[] DATE_FRENCH_CANADA = { 99900005, 99900105 };
    public static readonly int[] DATE_ITALIAN = { 99900006, 99900106 };
    public static readonly int[] DATE_SPANISH_EUROPE = { 99900007, 99900107 };
    public static readonly int[] DATE_SPANISH_AMERICA = { 99900008, 99900108 };
    public static readonly int[] DATE_RUSSIAN = { 99900009, 99900109 };
    public static readonly int[] DATE_JAPANESE = { 99900010, 99900110 };
    public static readonly int[] DATE_CHINESE = { 99900011, 99900111 };
    public static readonly int[] DATE_KOREAN = { 99900012, 99900112 };

    /// <summary>
    /// Returns fractional seconds, and the result is negative before EpochStart; EpochStart plus 90
    /// seconds gives 90.0.
    /// </summary>
    public static double ToEpoch(this DateTime @this)
    {
        return (@this - EpochStart).TotalSeconds;
    }
    /// <summary>
    /// Inverse of ToEpoch; the result keeps EpochStart's Utc kind.
    /// </summary>
    public static DateTime FromEpoch(double epoch)
    {
        return EpochStart + TimeSpan.FromSeconds(epoch);
    }

    /// <summary>
    /// Joins the long date and the time with ", "; when showTime is false only the date is
    /// returned.
    /// </summary>
    public static string ToLongString(this DateTime @this, bool showTime = true, GeoRegion region = GeoRegion.Europe)
    {
        if (showTime) return string.Format("{0}, {1}", @this.ToDateString(longDate: true, region: region), @this.ToTimeString(region: region));
        return @this.ToDateString(longDate: true, region: region);
    }

    public static string ToShortString(this DateTime @this, bool showTime = true, GeoRegion region = GeoRegion.Europe)
    {
        if (showTime) return string.Format("{0}, {1}", @this.ToDateString(longDate: false, region: region), @this.ToTimeString(region: region));
        return @this.ToDateString(longDate: false, region: region);
    }

    /// <summary>
    /// The pattern comes from the current TextDatabase.Language, but month and day names inside it
    /// are rendered by DateTime.ToString with the thread's current culture.
    /// </summary>
    public static string ToDateString(this DateTime @this, bool longDate, GeoRegion region = GeoRegion.Europe)
    {
        return @this.ToString(DateFormatString(TextDatabase.Language, longDate, region));
    }

    public static string ToTimeString(this DateTime @this, GeoRegion region = GeoRegion.Europe)
    {
        return @this.ToString(TimeFormatString(TextDatabase.Language, region));
    }

    /// <summary>
    /// Both sides are date-only, so the difference is a whole number of days. For example, if today
    /// is Wednesday and the date is next Monday, days is 5 and the localized Monday name is
    /// returned. Within a week either side you get a weekday name, -1, 0 and 1 get yesterday, today
    /// and tomorrow, and anything further away falls back to a short date without time.
    /// </summary>
    public static string ToDaysString(this DateTime @this)
    {
        int days = Mathf.RoundToInt((float)(@this.Date - CloudDateTime.Today).TotalDays);

        if (days >= -7 && days < -1) return TextDatabase.Localize[SUNDAY + (int)@this.DayOfWeek]; // last weeks day
        if (days == -1) return TextDatabase.Localize[YESTERDAY];
        if (days == 0) return TextDatabase.Localize[TODAY];
        if (days == 1) return TextDatabase.Localize[TOMORROW];
        if (days > 1 && days <= 7) return TextDatabase.Localize[SUNDAY + (int)@this.DayOfWeek]; // this weeks day
        return @this.ToShortString(showTime: false);
    }

    public static string ToTimeUnitsAgoString(this DateTime @this)
    {
        // The cast truncates, and future dates give zero or a negative count, which the first
        // check turns into TODAY.
        int days = (int)(CloudDateTime.Today - @this.Date).TotalDays;

        if (days <= 0) return TextDatabase.Localize[TODAY];
        if (days < 7)
        {
            // The localized text receives the count as {0}, and the singular key is used only when
            // the count is exactly 1.
            if (days > 1) return string.Format(TextDatabase.Localize[DAYS_AGO], days);
            return string.Format(TextDatabase.Localize[DAY_AGO], days);
        }
        if (days < 28)
        {
            // days is 7 to 27 here, so weeks is 1 to 3; for example, 20 days gives 20/7 = 2 and
            // WEEKS_AGO.
            int weeks = Mathf.Clamp(days / 7, 1, 4);
            if (weeks > 1) return string.Format(TextDatabase.Localize[WEEKS_AGO], weeks);
            return string.Format(TextDatabase.Localize[WEEK_AGO], weeks);
        }
        if (days < 365)
        {
            // The clamp lifts 28 and 29 days (0 months) to 1 and caps 360 to 364 days (12 months)
            // at 11; 45 days gives 1 and MONTH_AGO.
            int months = Mathf.Clamp(days / 30, 1, 11);
            if (months > 1) return string.Format(TextDatabase.Localize[MONTHS_AGO], months);
            return string.Format(TextDatabase.Localize[MONTH_AGO], months);
        }
        // Years use plain division, so 400 days gives 1 and YEAR_AGO, and 730 days gives 2.
        int years = days / 365;
        if (years > 1) return string.Format(TextDatabase.Localize[YEARS_AGO], years);
        return string.Format(TextDatabase.Localize[YEAR_AGO], years);
    }

    public static string ToTimeOrDateString(this DateTime @this, GeoRegion region = GeoRegion.Europe)
    {
        // Only the time is shown when the value is on today's calendar day; otherwise the short
        // date is shown.
        int days = Mathf.RoundToInt((float)(@this.Date - CloudDateTime.Today).TotalDays);
        if (days == 0) return @this.ToTimeString(region);
        return @this.ToDateString(longDate: false, region: region);
    }

    public static string ToTimeFromNowString(this DateTime @this, GeoRegion region = GeoRegion.Europe)
    {
        // The value is compared with CloudDateTime.UtcNow, so it should be on the UTC clock for
        // the gap to be right.
        return @this.ToTimeFromDateString(CloudDateTime.UtcNow, region);
    }

    public static string ToTimeFromDateString(this DateTime @this, DateTime date, GeoRegion region = GeoRegion.Europe)
    {
        // The sign only picks the subtraction order, so a time two hours ahead and one two hours
        // behind produce the same text.
        bool future = @this > date;
        TimeSpan span = future ? @this - date : date - @this;
        return span.ToAdaptiveString(region);
    }

    public static string DateFormatString(GameLanguage language, bool longDate, GeoRegion region = GeoRegion.Europe)
    {
        // Index 0 selects the long pattern and index 1 the short one from the DATE_ pairs.
        int index = longDate ? 0 : 1;
        int formatKey;

        switch (language)
        {
            case GameLanguage.English:
                // Any region other than Europe selects the American or Canadian variant wherever a
                // language has two.
                formatKey = (region == GeoRegion.Europe) ? DATE_ENGLISH_EUROPE[index] : DATE_ENGLISH_AMERICA[index];
                break;
            case GameLanguage.German:
                formatKey = DATE_GERMAN[index];
                break;
            case GameLanguage.French:
                formatKey = (region == GeoRegion.Europe) ? DATE_FRENCH_EUROPE[index] : DATE_FRENCH_CANADA[index];
                break;
            case GameLanguage.Italian:
                formatKey = DATE_ITALIAN[index];
                break;
            case GameLanguage.Spanish:
                formatKey = (region == GeoRegion.Europe) ? DATE_SPANISH_EUROPE[index] : DATE_SPANISH_AMERICA[index];
                break;
            // Portuguese reuses the Spanish keys, and Czech below reuses the English keys;
            // languages without a case get the invariant keys.
            case GameLanguage.Portuguese:
                formatKey = (region == GeoRegion.Europe) ? DATE_SPANISH_EUROPE[index] : DATE_SPANISH_AMERICA[index];
                break;
            case GameLanguage.Russian:
                formatKey = DATE_RUSSIAN[index];
                break;
            case GameLanguage.Japanese:
                formatKey = DATE_JAPANESE[index];
                break;
            case GameLanguage.Chinese:
                formatKey = DATE_CHINESE[index];
                break;
            case GameLanguage.Korean:
                formatKey = DATE_KOREAN[index];
                break;
            case GameLanguage.Czech:
                formatKey = (region == GeoRegion.Europe) ? DATE_ENGLISH_EUROPE[index] : DATE_ENGLISH_AMERICA[index];
                break;
            default:
                formatKey = DATE_INVARIANT[index];
                break;
        }

        // Whatever text is stored under the key is used unchanged as a custom DateTime format
        // string.
        return TextDatabase.Localize[formatKey];
    }

    /// <summary>
    /// Uses the same language and region mapping as DateFormatString, but each language has a
    /// single time key rather than a long and short pair.
    /// </summary>
    public static string TimeFormatString(GameLanguage language, GeoRegion region = GeoRegion.Europe)
    {
        int formatKey;
        switch (language)
        {
            case GameLanguage.English:
                formatKey = (region == GeoRegion.Europe) ? TIME_ENGLISH_EUROPE : TIME_ENGLISH_AMERICA;
                break;
            case GameLanguage.German:
                formatKey = TIME_GERMAN;
                break;
            case GameLanguage.French:
                formatKey = (region == GeoRegion.Europe) ? TIME_FRENCH_EUROPE : TIME_FRENCH_CANADA;
                break;
            case GameLanguage.Italian:
                formatKey = TIME_ITALIAN;
                break;
            case GameLanguage.Spanish:
                formatKey = (region == GeoRegion.Europe) ? TIME_SPANISH_EUROPE : TIME_SPANISH_AMERICA;
                break;
            case GameLanguage.Portuguese:
                formatKey = (region == GeoRegion.Europe) ? TIME_SPANISH_EUROPE : TIME_SPANISH_AMERICA;
                break;
            case GameLanguage.Russian:
                formatKey = TIME_RUSSIAN;
                break;
            case GameLanguage.Japanese:
                formatKey = TIME_JAPANESE;
                break;
            case GameLanguage.Chinese:
                formatKey = TIME_CHINESE;
                break;
            case GameLanguage.Korean:
                formatKey = TIME_KOREAN;
                break;
            case GameLanguage.Czech:
                formatKey = (region == GeoRegion.Europe) ? TIME_ENGLISH_EUROPE : TIME_ENGLISH_AMERICA;
                break;
            default:
                formatKey = TIME_INVARIANT;
                break;
        }
        return TextDatabase.Localize[formatKey];
    }
}
