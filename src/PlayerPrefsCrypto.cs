/*
 * Stores ints, floats and strings in Unity PlayerPrefs, passing both the key and the value through
 * CryptoUtils together with a device ID read once at construction. The typed setters turn values
 * into strings and hand them to Set. The typed getters read back through Get and return the
 * default when the decoded string is empty. HasKey and DeleteKey transform the key the same way
 * Set does, so they address the same stored entry.
 */
using UnityEngine;

public class PlayerPrefsCrypto
{
#region member variables
    /// <summary>
    /// Read once in the constructor and passed to every CryptoUtils call, so entries are always
    /// looked up with the ID they were written under.
    /// </summary>
    private string m_UniqueDeviceID;
#endregion // member variables

#region creation
    public PlayerPrefsCrypto()
    {
        m_UniqueDeviceID = SysUtils.GetUniqueDeviceID();
    }
#endregion // creation

#region method
	public void SetInt(string key, int value)
	{
        Set(key, value.ToString());
	}

	public void SetFloat(string key, float value)
	{
        Set(key, value.ToString());
	}

	public void SetString(string key, string value)
	{
        Set(key, value);
    }

	public int GetInt(string key, int defaultValue = 0)
	{
        string value = Get(key);
        // A non-empty but non-numeric decoded string makes Convert.ToInt32 throw a FormatException
        // instead of returning the default.
        return value.Length > 0 ? System.Convert.ToInt32(value) : defaultValue;
    }

	public float GetFloat(string key, float defaultValue = 0.0f)
	{
        string value = Get(key);
        return value.Length > 0 ? System.Convert.ToSingle(value) : defaultValue;
    }

	public string GetString(string key, string defaultValue = "")
	{
        string value = Get(key);
        return value.Length > 0 ? value : defaultValue;
    }

	public bool HasKey(string key)
	{
        return PlayerPrefs.HasKey(Encrypt(key));
	}

	public void DeleteKey(string key)
	{
        PlayerPrefs.DeleteKey(Encrypt(key));
    }

	public void DeleteAll()
	{
        // Clears every PlayerPrefs entry, including entries not written through this class.
        PlayerPrefs.DeleteAll();
    }

	public void Save()
	{
        PlayerPrefs.Save();
    }
#endregion // method

#region internal method
    private void Set(string key, string value)
    {
        PlayerPrefs.SetString(Encrypt(key), Encrypt(value));
    }

    private string Get(string key)
    {
        return Decrypt(PlayerPrefs.GetString(Encrypt(key)));
    }

    private string Encrypt(string value)
    {
        return CryptoUtils.ToBase64(value, m_UniqueDeviceID);
    }

    private string Decrypt(string encrypted)
    {
        return CryptoUtils.FromBase64(encrypted, m_UniqueDeviceID);
    }
#endregion // internal method
}
