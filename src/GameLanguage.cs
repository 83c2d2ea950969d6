using UnityEngine;

/// <summary>
/// Languages of the texts. Values are contiguous from 0 and index arrays; 0 means "not set".
/// </summary>
public enum GameLanguage
{
	Unknown,
	Auto,
	English,
	German,
	French,
	Italian,
	Spanish,
	Portuguese,
	Russian,
	Japanese,
	Chinese,
	Korean,
	Czech,
}

public static class GameLanguageExtension
{
	/// <summary>
	/// One abbreviation per value, in the order of GameLanguage; GameLanguageUtility inverts it.
	/// </summary>
	private static readonly string[] m_Abbreviations = { "", "auto", "en", "de", "fr", "it", "es", "pt", "ru", "ja", "zh", "ko", "cs" };

	public static string GetAbbreviation(this GameLanguage language)
	{
		int i = (int)language;
		return i >= 0 && i < m_Abbreviations.Length ? m_Abbreviations[i] : m_Abbreviations[0];
	}

	/// <summary>
	/// A system language with no texts of its own maps to English.
	/// </summary>
	public static GameLanguage ToGameLanguage(this SystemLanguage language)
	{
		switch (language)
		{
		case SystemLanguage.German:				return GameLanguage.German;
		case SystemLanguage.French:				return GameLanguage.French;
		case SystemLanguage.Italian:			return GameLanguage.Italian;
		case SystemLanguage.Spanish:			return GameLanguage.Spanish;
		case SystemLanguage.Portuguese:			return GameLanguage.Portuguese;
		case SystemLanguage.Russian:			return GameLanguage.Russian;
		case SystemLanguage.Japanese:			return GameLanguage.Japanese;
		case SystemLanguage.Chinese:			return GameLanguage.Chinese;
		case SystemLanguage.ChineseSimplified:	return GameLanguage.Chinese;
		case SystemLanguage.ChineseTraditional:	return GameLanguage.Chinese;
		case SystemLanguage.Korean:				return GameLanguage.Korean;
		case SystemLanguage.Czech:				return GameLanguage.Czech;
		default:								return GameLanguage.English;
		}
	}
}
