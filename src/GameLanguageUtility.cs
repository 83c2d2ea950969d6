/*
 * Maps language abbreviations back to GameLanguage values, caching the enum's values and their
 * abbreviations in parallel arrays that are built on first use.
 */
using UnityEngine;
using System;


public static class GameLanguageUtility
{
    private static  GameLanguage[]  m_Languages;
    private static  string[]        m_Abbreviations;

    public static GameLanguage[] AllLanguages
    {
        get
        {
            m_Languages = m_Languages ?? (GameLanguage[])Enum.GetValues(typeof(GameLanguage));
            return m_Languages;
        }
    }

    public static GameLanguage AbbreviationToGameLanguage(string abbreviation)
    {
        PrepareAbbreviations();

        int i = Array.IndexOf(m_Abbreviations, abbreviation);
        // The position in the abbreviation array is cast straight to GameLanguage; an unknown
        // abbreviation (IndexOf gives -1) and position 0 both yield 0.
        return i <= 0 ? 0 : (GameLanguage)i;
    }

    private static void PrepareAbbreviations()
    {
        if (m_Abbreviations != null)
            return;

        var allLanguages    = AllLanguages;
        m_Abbreviations     = new string[allLanguages.Length];

        for (int i = 0, iMax = allLanguages.Length; i < iMax; ++i)
        {
            m_Abbreviations[i] = allLanguages[i].GetAbbreviation();
        }
    }
}
