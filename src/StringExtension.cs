using System;
using System.Text;
using System.Linq;
using System.IO;

/// <summary>
/// Only the Encoding property differs from StringWriter; writes still append chars to the supplied
/// builder.
/// </summary>
public class EncodingStringWriter : StringWriter
{
    private readonly Encoding m_Encoding;

    public EncodingStringWriter(StringBuilder builder, Encoding encoding)
        : base(builder)
    {
        m_Encoding = encoding;
    }

    public override Encoding Encoding { get { return m_Encoding; } }
}

public static class StringExtension
{
    /// <summary>
    /// Whitespace-only strings count as having a value; only null and empty return false.
    /// </summary>
    public static bool HasValue(this string _this)
    {
        return (!string.IsNullOrEmpty(_this));
    }

    /// <summary>
    /// Defaults trim to true and condense to false, so runs of spaces between words are kept as
    /// they are and only the edge spaces go.
    /// </summary>
    public static string CollapseWhiteSpaces(this string _this)
    {
        return CollapseWhiteSpaces(_this, true, false);
    }

    public static string CollapseWhiteSpaces(this string _this, bool trim)
    {
        return CollapseWhiteSpaces(_this, trim, false);
    }

    /// <summary>
    /// Only the ' ' character counts as space; tabs and '\r' are copied like any other character.
    /// Spaces are held in a pending count and written only when a later non-space, non-newline
    /// character arrives on the same line: one space when condense is set, or the full run
    /// otherwise. With trim and condense, "  a   b  " drops the two leading spaces, writes one
    /// space before b and drops the trailing pair, giving "a b". Null input throws at _this.Length.
    /// </summary>
    public static string CollapseWhiteSpaces(this string _this, bool trim, bool condense)
    {
        StringBuilder builder = new StringBuilder(_this.Length + 2);

        int spaces = 0;
        // Counts characters written on the current line; starting at 1 when trim is off lets the
        // leading spaces of the first line through.
        int starSolarWhites = (trim) ? 0 : 1;
        string result;

        using (EncodingStringWriter builderStream = new EncodingStringWriter(builder, Encoding.UTF8))
        {
            for (int i = 0; i < _this.Length; i++)
            {
                char ch = _this[i];
                switch (ch)
                {
                    case ' ':
                        spaces++;
                        break;

                    // A newline discards pending spaces and resets the count, so spaces just
                    // before it and leading spaces after it are dropped in both modes.
                    case '\n':
                        spaces = 0;
                        starSolarWhites = 0;
                        builderStream.Write('\n');
                        break;

                    default:
                        if (spaces > 0 && starSolarWhites > 0)
                        {
                            if (condense)
                            {
                                builderStream.Write(' ');
                            }
                            else
                            {
                                builderStream.Write(new string(' ', spaces));
                            }
                        }
                        spaces = 0;
                        starSolarWhites++;
                        builderStream.Write(ch);
                        break;
                }
            }

            // Spaces at the very end of the text survive only when trim is off and the last line
            // already has content.
            if (!trim)
            {
                if (spaces > 0 && starSolarWhites > 0)
                {
                    if (condense)
                    {
                        builderStream.Write(' ');
                    }
                    else
                    {
                        builderStream.Write(new string(' ', spaces));
                    }
                }
            }

            result = builderStream.ToString();
        }

        return result;
    }

    /// <summary>
    /// Drops, rather than replaces, every char above 127, or above 255 with includeExtendedAscii;
    /// 'é' (233) survives only in the second case.
    /// </summary>
    public static string AsciiOnly(this string _this, bool includeExtendedAscii)
    {
        int upperLimit = (!includeExtendedAscii) ? 127 : 255;
        char[] chars = _this.Where(ch => (ch <= upperLimit)).ToArray();

        return (new string(chars));
    }

    /// <summary>
    /// Decomposes to FormD so accents become separate nonspacing marks, drops those marks, then
    /// recomposes to FormC: "é" becomes "e" plus U+0301, then "e". Null or empty input returns an
    /// empty string.
    /// </summary>
    public static string RemoveDiacritics(this string _this)
    {
        if (string.IsNullOrEmpty(_this)) { return (string.Empty); }
        
        string s = _this.MFNormalize(NormalizationForm.FormD);
        StringBuilder sb = new StringBuilder();
        
        for (int k = 0; k < s.Length; k++)
        {
            System.Globalization.UnicodeCategory uc = System.Globalization.CharUnicodeInfo.GetUnicodeCategory(s[k]);
            if (uc != System.Globalization.UnicodeCategory.NonSpacingMark)
            {
                sb.Append(s[k]);
            }
        }
        
        return (sb.ToString().MFNormalize(NormalizationForm.FormC));
    }

    /// <summary>
    /// Each form hands on to string.Normalize with the same form. Any other value falls back to
    /// FormC.
    /// </summary>
    public static string MFNormalize(this string _this, NormalizationForm form = NormalizationForm.FormC)
    {
        switch (form)
        {
            case NormalizationForm.FormC:
                return (_this.Normalize(NormalizationForm.FormC));

            case NormalizationForm.FormD:
                return (_this.Normalize(NormalizationForm.FormD));

            case NormalizationForm.FormKC:
                return (_this.Normalize(NormalizationForm.FormKC));

            case NormalizationForm.FormKD:
                return (_this.Normalize(NormalizationForm.FormKD));
        }
        
        return (_this.Normalize(NormalizationForm.FormC));
    }

    /// <summary>
    /// Uses the same forms and the same fallback as MFNormalize.
    /// </summary>
    public static bool MFIsNormalized(this string _this, NormalizationForm form = NormalizationForm.FormC)
    {
        switch (form)
        {
            case NormalizationForm.FormC:
                return (_this.IsNormalized(NormalizationForm.FormC));

            case NormalizationForm.FormD:
                return (_this.IsNormalized(NormalizationForm.FormD));

            case NormalizationForm.FormKC:
                return (_this.IsNormalized(NormalizationForm.FormKC));

            case NormalizationForm.FormKD:
                return (_this.IsNormalized(NormalizationForm.FormKD));
        }
        
        return (_this.IsNormalized(NormalizationForm.FormC));
    }

    /// <summary>
    /// Performs an ordinal, char-by-char prefix test. A null pattern throws ArgumentNullException
    /// and an empty pattern matches any string. Equal lengths go to Equals, and a longer pattern
    /// returns false before any char is read.
    /// </summary>
    public static bool FastStartsWith(this string _this, string pattern)
    {
        if (pattern == null)
        {
            throw new ArgumentNullException();
        }

        int length = _this.Length;
        int patternLength = pattern.Length;

        if (length < patternLength)
        {
            return (false);
        }
        else if (length == patternLength)
        {
            return (_this.Equals(pattern));
        }

        for (int i = 0, e = patternLength; i < e; i++)
        {
            if (_this[i] != pattern[i])
            {
                return (false);
            }
        }

        return (true);
    }

    public static bool FastEndsWith(this string _this, string pattern)
    {
        if (pattern == null)
        {
            throw new ArgumentNullException();
        }

        int length = _this.Length;
        int patternLength = pattern.Length;

        if (length < patternLength)
        {
            return (false);
        }
        else if (length == patternLength)
        {
            return (_this.Equals(pattern));
        }

        // i counts back from the end of both strings: for "file.txt" and ".txt", i = 1 compares
        // index 7 with 3, up to i = 4 comparing index 4 with 0.
        for (int i = 1, e = patternLength; i <= e; i++)
        {
            if (_this[length - i] != pattern[patternLength - i])
            {
                return (false);
            }
        }

        return (true);
    }

    /// <summary>
    /// Returns the index of the first ordinal match or -1; empty input returns -1 without scanning.
    /// </summary>
    public static int FastIndexOf(this string _this, char ch)
    {
        int length = _this.Length;
        
        if (length == 0)
        {
            return (-1);
        }
        else if (length == 1)
        {
            return ((_this[0] != ch) ? -1 : 0);
        }
        
        for (int i = 0; i < length; i++)
        {
            if (_this[i] == ch)
            {
                return (i);
            }
        }

        return (-1);
    }

    /// <summary>
    /// Compares UTF-16 code units ordinally, ignoring culture; only the sign of the result is
    /// meaningful.
    /// </summary>
    public static int FastCompareTo(this string _this, string pattern)
    {
        return (string.CompareOrdinal(_this, pattern));
    }

    public static string Escape(this string _this)
    {
        StringBuilder builder = new StringBuilder(_this.Length + 2);
        string result;
        
        using (EncodingStringWriter builderStream = new EncodingStringWriter(builder, Encoding.UTF8))
        {
            for (int i = 0, e = _this.Length; i < e; i++)
            {
                char ch = _this[i];
                switch (ch)
                {
                    case '\"':
                        builderStream.Write("\\\"");
                        break;

                    case '\\':
                        builderStream.Write("\\\\");
                        break;

                    case '\0':
                        builderStream.Write("\\0");
                        break;

                    case '\a':
                        builderStream.Write("\\a");
                        break;

                    case '\b':
                        builderStream.Write("\\b");
                        break;

                    case '\f':
                        builderStream.Write("\\f");
                        break;

                    case '\n':
                        builderStream.Write("\\n");
                        break;

                    case '\r':
                        builderStream.Write("\\r");
                        break;

                    case '\t':
                        builderStream.Write("\\t");
                        break;

                    case '\v':
                        builderStream.Write("\\v");
                        break;

                    default:
                        if (char.GetUnicodeCategory(ch) == System.Globalization.UnicodeCategory.Control)
                        {
                            builderStream.Write("\\u");
                            builderStream.Write(((ushort) ch).ToString("x4"));
                        }
                        else
                        {
                            builderStream.Write(ch);
                        }
                        break;
                }
            }

            result = builderStream.ToString();
        }

        return (result);
    }

    /// <summary>
    /// Looks at the char after each backslash and consumes it when it is a known escape letter,
    /// writing the character it stands for.
    /// </summary>
    public static string Unescape(this string _this)
    {
        StringBuilder builder = new StringBuilder(_this.Length + 2);
        string result;

        using (EncodingStringWriter builderStream = new EncodingStringWriter(builder, Encoding.UTF8))
        {
            int i = 0;
            int e = _this.Length;

            while (i < e)
            {
                char ch = _this[i++];
                if (ch == '\\')
                {
                    switch (_this[i])
                    {
                        case 'n':
                            builderStream.Write('\n');
                            i++;
                            break;

                        case 't':
                            builderStream.Write('\t');
                            i++;
                            break;

                        case 'r':
                            builderStream.Write('\r');
                            i++;
                            break;

                        case 'v':
                            builderStream.Write('\v');
                            i++;
                            break;

                        case 'a':
                            builderStream.Write('\a');
                            i++;
                            break;

                        case 'b':
                            builderStream.Write('\b');
                            i++;
                            break;

                        case 'f':
                            builderStream.Write('\f');
                            i++;
                            break;

                        case '\\':
                            builderStream.Write('\\');
                            i++;
                            break;

                        case '\"':
                            builderStream.Write('\"');
                            i++;
                            break;

                        case '0':
                            builderStream.Write('\0');
                            i++;
                            break;

                        case 'u':
                            {
                                ushort res = UInt16.Parse(_this.Substring(i + 1, 4), System.Globalization.NumberStyles.AllowHexSpecifier | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite);
                                builderStream.Write((char) res);
                                i += 5;
                                break;
                            }

                        // An unknown escape writes only the backslash and leaves i on the next
                        // char, which the next pass copies, so "\q" comes out unchanged.
                        default:
                            builderStream.Write(ch);
                            break;
                    }
                }
                else
                {
                    builderStream.Write(ch);
                }
            }

            result = builderStream.ToString();
        }

        return (result);
    }
}
