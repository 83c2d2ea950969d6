using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The texts that ship with the game: one file "Texts{postfix}.txt" per language in the folder
/// Texts beside the game's assembly, one record a line as "ID&lt;tab&gt;text" ("\n" in a text is a
/// line break).
/// </summary>
public class TextDatabaseLocalDataProvider : ITextDatabaseDataProvider
{
	private readonly Dictionary<GameLanguage, TextDatabase.Record[]> m_Loaded = new Dictionary<GameLanguage, TextDatabase.Record[]>();

	/// <summary>
	/// The languages that have a text file.
	/// </summary>
	public static GameLanguage[] AvailableLanguages
	{
		get
		{
			return Array.FindAll(GameLanguageUtility.AllLanguages, language => language != GameLanguage.Unknown && language != GameLanguage.Auto && File.Exists(GetFilePath(language)));
		}
	}

	public bool GetRecords(RuntimePlatform platform, GameLanguage language, bool preloadDefaultLanguage, out TextDatabase.Record[] records)
	{
		if (language == 0)
			language = GameLanguage.English;

		records = Read(language);
		if (records == null)
			return false;

		if (preloadDefaultLanguage && language != GameLanguage.English)
		{
			TextDatabase.Record[] defaults = Read(GameLanguage.English);
			if (defaults != null)
			{
				// TextDatabase keeps the later of two records with one ID, so the language's own
				// texts go last.
				TextDatabase.Record[] merged = new TextDatabase.Record[defaults.Length + records.Length];
				defaults.CopyTo(merged, 0);
				records.CopyTo(merged, defaults.Length);
				records = merged;
			}
		}

		return true;
	}

	public void Invalidate()
	{
		m_Loaded.Clear();
	}

	/// <summary>
	/// Parses texts in the file format; lines without an ID are skipped.
	/// </summary>
	public static TextDatabase.Record[] Parse(string text)
	{
		List<TextDatabase.Record> records = new List<TextDatabase.Record>();
		foreach (string line in text.Split('\n'))
		{
			int tab = line.IndexOf('\t');
			int index;
			if (tab <= 0 || !int.TryParse(line.Substring(0, tab), out index))
				continue;

			TextDatabase.Record record;
			record.Index = index;
			record.Text = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
			records.Add(record);
		}
		return records.ToArray();
	}

	private TextDatabase.Record[] Read(GameLanguage language)
	{
		TextDatabase.Record[] records;
		if (m_Loaded.TryGetValue(language, out records))
			return records;

		string path = GetFilePath(language);
		if (!File.Exists(path))
			return null;

		records = Parse(File.ReadAllText(path));
		m_Loaded[language] = records;
		return records;
	}

	private static string GetFilePath(GameLanguage language)
	{
		string postfix;
		TextDatabaseUtility.GetFilePostfix(Application.platform, language, out postfix);
		string folder = Path.Combine(Path.GetDirectoryName(typeof(TextDatabaseLocalDataProvider).Assembly.Location), "Texts");
		return Path.Combine(folder, "Texts" + postfix + ".txt");
	}
}
