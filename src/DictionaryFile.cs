/*
 * Load reads the whole file into m_Values, the getters and setters touch only memory, and Save
 * writes the whole dictionary back after creating its folder. Numbers are stored as
 * invariant-culture text, so a file reads the same under any device locale, and a value that fails
 * to parse gives the caller's default.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// A file of string keys and values, written as one JSON object. A relative name such as
/// "Models/Car/.saves" lives under Application.persistentDataPath, or under
/// Application.temporaryCachePath when transient. Changes stay in memory until Save.
/// </summary>
public class DictionaryFile
{
	private Dictionary<string, string> m_Values = new Dictionary<string, string>();
	private readonly bool m_Transient;

	public string Filename
	{
		get; private set;
	}

	public string Filepath
	{
		get { return GetFilepath(Filename, m_Transient); }
	}

	public DictionaryFile(string filename) : this(filename, false)
	{
	}

	public DictionaryFile(string filename, bool transient)
	{
		Filename = filename;
		m_Transient = transient;
	}

	public static bool Exists(string filename, bool transient)
	{
		return File.Exists(GetFilepath(filename, transient));
	}

	/// <summary>
	/// Replaces the values in memory with those of the file; a missing file gives none.
	/// </summary>
	public void Load()
	{
		m_Values.Clear();

		string path = Filepath;
		if (!File.Exists(path))
			return;

		string json = File.ReadAllText(path);
		if (!string.IsNullOrEmpty(json))
		{
			// An empty file keeps the cleared dictionary; otherwise the parsed one replaces it
			// whole.
			m_Values = JsonMapper.ToObject<Dictionary<string, string>>(json);
		}
	}

	public void Save()
	{
		string path = Filepath;
		// Creating the folder first lets a name like "Models/Car/.saves" save before its folder
		// exists.
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, JsonMapper.ToJson(m_Values));
	}

	public void Clear()
	{
		m_Values.Clear();
	}

	public bool HasKey(string key)
	{
		return m_Values.ContainsKey(key);
	}

	public void DeleteKey(string key)
	{
		m_Values.Remove(key);
	}

	public string GetString(string key, string defaultValue)
	{
		string value;
		return m_Values.TryGetValue(key, out value) ? value : defaultValue;
	}

	public void SetString(string key, string value)
	{
		m_Values[key] = value;
	}

	public int GetInt(string key, int defaultValue)
	{
		int result;
		// A missing key passes null to TryParse, which fails, so defaultValue is returned.
		return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
	}

	public void SetInt(string key, int value)
	{
		m_Values[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	public float GetFloat(string key, float defaultValue)
	{
		float result;
		return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
	}

	public void SetFloat(string key, float value)
	{
		// The round-trip format "R" keeps every digit, so GetFloat reads back the same float.
		m_Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
	}

	public bool GetBool(string key, bool defaultValue)
	{
		// Any nonzero stored integer reads true, and a non-numeric value gives defaultValue: "2"
		// gives true, "yes" the default.
		return GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public void SetBool(string key, bool value)
	{
		SetInt(key, value ? 1 : 0);
	}

	private static string GetFilepath(string filename, bool transient)
	{
		// A rooted filename makes Path.Combine ignore the base folder.
		return Path.Combine(transient ? Application.temporaryCachePath : Application.persistentDataPath, filename);
	}
}
