using System.Globalization;
using LitJson;
using UnityEngine;

/// <summary>
/// Names of the text files and the device's copy of texts fetched from the cloud, kept per
/// language in the DictionaryFile "Texts/Texts{postfix}" with its checksum and time.
/// </summary>
public static class TextDatabaseUtility
{
	private const string KEY_CHECKSUM = "checksum";
	private const string KEY_DATETIME = "datetime";
	private const string KEY_RECORDS = "records";

	/// <summary>
	/// "_en" for English and so on; the same on every platform.
	/// </summary>
	public static void GetFilePostfix(RuntimePlatform platform, GameLanguage language, out string postfix)
	{
		postfix = "_" + language.GetAbbreviation();
	}

	/// <summary>
	/// The checksum of the stored texts; 0 when none are stored.
	/// </summary>
	public static long GetChecksum(GameLanguage language)
	{
		return GetLong(OpenFile(language), KEY_CHECKSUM);
	}

	/// <summary>
	/// The stored texts and the time (ticks, UTC) they were stored; none and 0 when nothing is
	/// stored.
	/// </summary>
	public static void RestoreLocal(GameLanguage language, out TextDatabase.Record[] records, out long datetime)
	{
		DictionaryFile file = OpenFile(language);
		datetime = GetLong(file, KEY_DATETIME);
		string json = file.GetString(KEY_RECORDS, string.Empty);
		records = string.IsNullOrEmpty(json) ? new TextDatabase.Record[0] : JsonMapper.ToObject<TextDatabase.Record[]>(json);
	}

	public static void StoreLocally(GameLanguage language, TextDatabase.Record[] records, long crc)
	{
		DictionaryFile file = OpenFile(language);
		file.SetString(KEY_CHECKSUM, crc.ToString(CultureInfo.InvariantCulture));
		file.SetString(KEY_DATETIME, System.DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture));
		file.SetString(KEY_RECORDS, JsonMapper.ToJson(records));
		file.Save();
	}

	private static DictionaryFile OpenFile(GameLanguage language)
	{
		string postfix;
		GetFilePostfix(Application.platform, language, out postfix);
		DictionaryFile file = new DictionaryFile("Texts/Texts" + postfix);
		file.Load();
		return file;
	}

	private static long GetLong(DictionaryFile file, string key)
	{
		long value;
		return long.TryParse(file.GetString(key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
	}
}
