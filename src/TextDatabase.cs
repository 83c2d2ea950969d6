/*
 * Holds the texts for the current language as a map from text ID to Record, behind a lazily
 * created single instance reached through static members. Reload asks the current data provider
 * for the language's records, falls back to the default local provider, swaps in the new map and
 * then notifies LanguageChanged subscribers. English is always registered, and an unsupported
 * language is loaded as English. Changing the language or the provider triggers a reload.
 */
using System.Collections;
using System.Collections.Generic;

using IO = System.IO;

using UnityEngine;


public sealed class TextDatabase
{
    public static event System.Action LanguageChanged
    {
        // A new subscriber is invoked at once, so it can apply the current texts without waiting
        // for the next change.
        add     { if (value != null) { m_LanguageChanged.AddUnique(value); value(); } }
        remove  { m_LanguageChanged.Remove(value); }
    }

    public static TextDatabase          Localize                { get { return GetInstance(); } }

    private static TextDatabase         m_Instance;

    private GameLanguage[]              m_Languages             = new[] { GameLanguage.English };
    private static GameLanguage         m_Language              = GameLanguage.Unknown;
    private FastDictionary<int, Record> m_Records               = new FastDictionary<int, Record>();
    private static FastList<System.Action> m_LanguageChanged    = new FastList<System.Action>();

    private static ITextDatabaseDataProvider    m_DefaultDataProvider;
    private ITextDatabaseDataProvider           m_CustomDataProvider;


    public static GameLanguage[] Languages
    {
        get { return GetInstance().m_Languages; }
        private set { GetInstance().m_Languages = value; }
    }
    public static GameLanguage Language
    {
        // A stored value of 0 is reported as English.
        get { return m_Language == 0 ? GameLanguage.English : m_Language; }
        set { Reload(value); }
    }
    public static ITextDatabaseDataProvider DefaultDataProvider { get { m_DefaultDataProvider = m_DefaultDataProvider ?? new TextDatabaseLocalDataProvider(); return m_DefaultDataProvider; } }
    /// <summary>
    /// Setting null reverts to the default provider; either way the current language is reloaded.
    /// </summary>
    public static ITextDatabaseDataProvider DataProvider { get { return GetInstance().m_CustomDataProvider ?? DefaultDataProvider; } set { GetInstance().m_CustomDataProvider = value; Reload(); } }

    public static bool SupportsLanguage(GameLanguage inLanguage)    { return inLanguage == GameLanguage.English || System.Array.IndexOf(Languages, inLanguage) != -1; }
    /// <summary>
    /// A missing ID yields a marker instead of throwing: ID 42 becomes "?", the abbreviation, then
    /// "?42?".
    /// </summary>
    public string this[int i]       { get { Record record; return m_Records.TryGetValue(i, out record) ? record.Text : string.Format("?{0}?{1}?", Language.GetAbbreviation(), i); } }

    public static void          RegisterLanguages(params GameLanguage[] languagesToRegister)
    {
        GameLanguage[]  newLanguages;

        // English is always kept: null or empty input becomes just English, and input without it
        // gets English prepended, so L1, L2 becomes English, L1, L2.
        if (languagesToRegister == null || languagesToRegister.Length == 0)
            newLanguages = new[] { GameLanguage.English };
        else if (System.Array.IndexOf(languagesToRegister, GameLanguage.English) == -1)
        {
            newLanguages    = new GameLanguage[languagesToRegister.Length + 1];
            newLanguages[0] = GameLanguage.English;
            System.Array.Copy(languagesToRegister, 0, newLanguages, 1, languagesToRegister.Length);
        }
        else
            newLanguages    = languagesToRegister;

        Languages = newLanguages;
        Reload(Language);
    }
    public static bool          Reload()                            { return Reload(Language); }
    public static bool          Reload(GameLanguage inLanguage)
    {
        if (!SupportsLanguage(inLanguage))
            inLanguage = GameLanguage.English;                      // fallback on English if language is not supported

        Record[] records;
        // When neither provider supplies records this returns false and leaves the current
        // language and texts unchanged.
        if (!GetRecords(inLanguage, true, out records))
            return false;

        FastDictionary<int, Record> languagesToDisplay  = new FastDictionary<int, Record>(records.Length);
        foreach (var record in records)
        {
            // Records are keyed by Index, so when an index repeats, the last record in the array
            // wins.
            languagesToDisplay[record.Index] = record;
        }

        // update display
        m_Language          = inLanguage;
        GetInstance().m_Records = languagesToDisplay;
        OnLanguageChanged();
        return true;
    }
    public static bool          Contains(int textID)        { return GetInstance().m_Records.ContainsKey(textID); }
    public static ICollection<Record>   All()               { return GetInstance().m_Records.Values; }

    private static TextDatabase GetInstance()
    {
        // LAZY INIT: required because this lib uses Application.platform and it cannot be used in ctor and can't instantiate from an scriptable object attribute
        if (m_Instance == null)
        {
            // m_Instance is assigned before registering languages because RegisterLanguages
            // re-enters GetInstance through Languages and Reload; without that order it would
            // recurse. This first access therefore also loads the texts.
            m_Instance = new TextDatabase();
            if (m_Instance == null)
                return null;

            RegisterAllLocalLanguages();
        }

        return m_Instance;
    }
    private static void         RegisterAllLocalLanguages()
    {
        var languagesInLocal = TextDatabaseLocalDataProvider.AvailableLanguages;
        RegisterLanguages(languagesInLocal);
    }
    private static bool         GetRecords(GameLanguage inLanguage, bool preloadDefaultLanguage, out Record[] records)
    {
        if (DataProvider.GetRecords(Application.platform, inLanguage, preloadDefaultLanguage, out records))
            return true;

        // The default provider is tried second only when it differs from the current one, so it is
        // never queried twice.
        return DefaultDataProvider == DataProvider ? false : DefaultDataProvider.GetRecords(Application.platform, inLanguage, preloadDefaultLanguage, out records);
    }

    private static void         OnLanguageChanged()
    {
        // Iterating backwards lets a handler remove itself during the call without skipping
        // handlers not yet run.
        for (int i = m_LanguageChanged.Count - 1; i >= 0; --i)
        {
            m_LanguageChanged[i]();
        }
    }

    public struct Record
    {
        public int      Index;
        public string   Text;

        /// <summary>
        /// Text longer than 30 characters is cut to its first 30, with "..." appended.
        /// </summary>
        public override string      ToString()      { string text = Text.Length <= 30 ? Text : Text.Substring(0, 30), extend = Text.Length <= 30 ? string.Empty : "..."; return string.Format("Record(Index={0}, Text=\"{1}{2}\")", Index, text, extend); }
    }
}
