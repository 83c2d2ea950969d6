/*
 * Serves localized records cached from a remote source, syncing each language in the background by
 * coroutine and reporting no records for a language until its sync has finished. A sync passes the
 * cached checksum to the subclass's FetchRecords; non-empty results are stored locally, and
 * TextDatabase reloads if that language is current. Per-language flags, indexed by the enum's
 * integer value, track which languages are synced or syncing. In diff mode only records that
 * differ from the bundled local texts are stored, and they are merged back over those texts when
 * read.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public abstract class TextDatabaseCloudDataProviderBase : ITextDatabaseDataProvider
{
    private bool[]  m_Synchronized;
    private bool[]  m_Synchronizing;
    private bool    m_StoreDiffOnly;

    protected TextDatabaseCloudDataProviderBase(bool storeDiffOnly)
    {
        int             count   = System.Enum.GetValues(typeof(GameLanguage)).Length;
        GameLanguage    mainLng = TextDatabase.Language;

        m_Synchronized          = new bool[count];
        m_Synchronizing         = new bool[count];
        m_StoreDiffOnly         = storeDiffOnly;

        // A non-zero cached checksum means a local copy exists, so the current language is served
        // from cache at once while the sync below refreshes it.
        SetIsSynchronized(mainLng, TextDatabaseUtility.GetChecksum(mainLng) != 0);

        Coroutines.Start(SynchronizeWithCloud_Coroutine(mainLng), true);
    }

    /// <summary>
    /// Clears only the synced flags, so each language resyncs on its next request; syncs already
    /// running carry on.
    /// </summary>
    void ITextDatabaseDataProvider.Invalidate() { System.Array.Clear(m_Synchronized, 0, m_Synchronized.Length); }
    bool ITextDatabaseDataProvider.GetRecords(RuntimePlatform platform, GameLanguage language, bool preloadDefaultLanguage, out TextDatabase.Record[] records)
    {
        if (language == 0)
            language = GameLanguage.English;

        return GetRecords(platform, language, preloadDefaultLanguage, out records);
    }

    protected virtual bool GetRecords(RuntimePlatform platform, GameLanguage language, bool preloadDefaultLanguage, out TextDatabase.Record[] records)
    {
        if (!IsSynchronized(language))
        {
            // Returning false while unsynced makes TextDatabase fall back to the default provider;
            // at most one sync runs per language at a time.
            if (!IsSynchronizing(language))
                Coroutines.Start(SynchronizeWithCloud_Coroutine(language), true);

            records = null;
            return false;
        }

        long datetime;
        TextDatabaseUtility.RestoreLocal(language, out records, out datetime);

        // reset if not cached
        if (datetime == 0 || records.Length == 0)
        {
            records = null;
            return false;
        }

        if (m_StoreDiffOnly)
            records = ApplyDiffRecords(language, records);

        return true;
    }

    private bool IsSynchronized(GameLanguage language)                  { return m_Synchronized[(int)language]; }
    private void SetIsSynchronized(GameLanguage language, bool state)   { m_Synchronized[(int)language] = state; }
    private bool IsSynchronizing(GameLanguage language)                 { return m_Synchronizing[(int)language]; }
    private void SetIsSynchronizing(GameLanguage language, bool state)  { m_Synchronizing[(int)language] = state; }
    
    private IEnumerator SynchronizeWithCloud_Coroutine(GameLanguage language)
    {
        SetIsSynchronizing(language, true);

        string postfix;
        TextDatabaseUtility.GetFilePostfix(Application.platform, language, out postfix);

        string id           = "Texts" + postfix;
        long cachedCrc      = TextDatabaseUtility.GetChecksum(language);
        bool changed        = false;

        Coroutine fetchCoroutine    = null;
        // The callback sets changed on any non-empty result and never clears it; null or empty
        // results store nothing.
        fetchCoroutine              = FetchRecords(id, cachedCrc, (records, crc) =>
                                                                    {
                                                                        changed |= records != null && records.Length > 0;
                                                                        if (changed)
                                                                            StoreLocally(language, records, crc);
                                                                  });
        // A null coroutine leaves nothing to wait for, so the flags are updated straight away.
        if (fetchCoroutine != null)
            yield return fetchCoroutine;

        SetIsSynchronizing(language, false);
        // The language is marked synced even when nothing was fetched, so later requests read
        // whatever cache exists instead of syncing again.
        SetIsSynchronized(language, true);

        // Reloads only if the fetched language is still the one shown.
        if (changed && TextDatabase.Language == language)
            TextDatabase.Reload();
    }
    private void StoreLocally(GameLanguage language, TextDatabase.Record[] records, long crc)
    {
        if (m_StoreDiffOnly)
            records = GetDiffRecords(language, records);

        TextDatabaseUtility.StoreLocally(language, records, crc);
    }
    /// <summary>
    /// Keeps each cloud record whose index is missing locally or whose text differs, so local
    /// {1:"A", 2:"B"} and cloud {1:"A", 2:"C", 3:"D"} give {3:"D", 2:"C"}, in reverse order.
    /// Without local records, every cloud record is kept.
    /// </summary>
    private TextDatabase.Record[] GetDiffRecords(GameLanguage language, TextDatabase.Record[] cloudRecords)
    {
        TextDatabase.Record[] localRecords = null;
        var hasLocal    = TextDatabase.DefaultDataProvider.GetRecords(Application.platform, language, false, out localRecords);
        if (!hasLocal)
            return cloudRecords;

        var localDict   = new FastDictionary<int, string>(localRecords.Length);
        for (int i = localRecords.Length - 1; i >= 0; --i)
        {
            var localRecord = localRecords[i];
            localDict[localRecord.Index] = localRecord.Text;
        }

        var diffRecords = new FastList<TextDatabase.Record>();
        for (int i = cloudRecords.Length - 1; i >= 0; --i)
        {
            var cloudRecord = cloudRecords[i];
            string localText;
            if (!localDict.TryGetValue(cloudRecord.Index, out localText) || cloudRecord.Text != localText)
                diffRecords.Add(cloudRecord);
        }

        return diffRecords.ToArray();
    }
    /// <summary>
    /// Rebuilds the full set from the local records that have no diff entry, followed by the diff
    /// records; continuing the example, local {1:"A", 2:"B"} with diff {3:"D", 2:"C"} gives {1:"A",
    /// 3:"D", 2:"C"}. Order does not matter because TextDatabase keys records by Index.
    /// </summary>
    private TextDatabase.Record[] ApplyDiffRecords(GameLanguage language, TextDatabase.Record[] diffRecords)
    {
        TextDatabase.Record[] localRecords = null;
        var hasLocal    = TextDatabase.DefaultDataProvider.GetRecords(Application.platform, language, false, out localRecords);
        if (!hasLocal)
            return diffRecords;

        var diffDict    = new FastDictionary<int, string>(diffRecords.Length);
        for (int i = diffRecords.Length - 1; i >= 0; --i)
        {
            var diffRecord  = diffRecords[i];
            diffDict[diffRecord.Index] = diffRecord.Text;
        }

        var newRecords  = new FastList<TextDatabase.Record>(localRecords.Length + diffRecords.Length);
        for (int i = localRecords.Length - 1; i >= 0; --i)
        {
            var localRecord = localRecords[i];
            if (!diffDict.ContainsKey(localRecord.Index))
                newRecords.Add(localRecord);
        }

        newRecords.AddRange(diffRecords);
        return newRecords.ToArray();
    }
    /// <summary>
    /// Subclasses start the fetch for the given id and cached checksum and call the callback with
    /// the records and their checksum; they may return null when there is nothing to wait on.
    /// </summary>
    protected abstract Coroutine FetchRecords(string id, long crc, System.Action<TextDatabase.Record[], long> callback);
}
