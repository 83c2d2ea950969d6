/*
 * Wraps an optional DictionaryFile as a typed key-value settings store; subclasses choose the file
 * path and call LoadSettings. Until LoadSettings runs, and on an Empty instance, every getter
 * returns its default and setters, Clear and Save do nothing. Setters and Clear mark the store
 * dirty, and Save writes only when dirty, after raising the static SettingsSaving event.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;


public abstract class BaseSettings
{
    public delegate void SettingsEventHandler(BaseSettings settings);
    /// <summary>
    /// These events are static, so they fire for every instance; handlers receive the instance to
    /// tell them apart.
    /// </summary>
    public static event SettingsEventHandler SettingsLoaded;
    public static event SettingsEventHandler SettingsSaving;


    private DictionaryFile m_File;
    private bool m_IsDirty;

    public readonly string Name;
    public readonly bool Transient;

    public string Filename { get { return m_File == null ? string.Empty : m_File.Filename; } }
    public string Filepath { get { return m_File == null ? string.Empty : m_File.Filepath; } }
    /// <summary>
    /// SettingsSaving is raised before the dirty check, so a handler that calls a setter has its
    /// value written by this same save.
    /// </summary>
    public void Save()
    {
        if (m_File == null)
            return;

        OnSettingsSaving();

        if (m_IsDirty)
        {
            m_File.Save();
            m_IsDirty = false;
        }
    }
    public void Clear()
    {
        if (m_File == null)
            return;

        m_File.Clear();
        m_IsDirty = true;
    }

    public void SetInt(string key, int val)     { if (m_File != null) { m_File.SetInt(key, val);       m_IsDirty = true; } }
    public void SetString(string key, string val){ if (m_File != null) { m_File.SetString(key, val);   m_IsDirty = true; } }
    public void SetFloat(string key, float val) { if (m_File != null) { m_File.SetFloat(key, val);     m_IsDirty = true; } }
    public void SetBool(string key, bool val)   { if (m_File != null) { m_File.SetBool(key, val);       m_IsDirty = true; } }

    public int GetInt(string key, int defVal)       { return m_File == null ? defVal : m_File.GetInt(key, defVal); }
    public string GetString(string key, string defVal) { return m_File == null ? defVal : m_File.GetString(key, defVal); }
    public float GetFloat(string key, float defVal) { return m_File == null ? defVal : m_File.GetFloat(key, defVal); }
    public bool GetBool(string key, bool defVal)    { return m_File == null ? defVal : m_File.GetBool(key, defVal); }

    public bool HasKey(string key)  { return m_File != null && m_File.HasKey(key); }

    protected BaseSettings(string name, bool transient)
    {
        Name                    = name;
        Transient               = transient;
    }

    protected static bool Exists(string filename, bool transient)
    {
        return DictionaryFile.Exists(filename, transient);
    }
    /// <summary>
    /// Replaces any previously loaded file and raises SettingsLoaded after Load; as written it
    /// returns true once Load returns.
    /// </summary>
    protected bool LoadSettings(string filename)
    {
        m_File = new DictionaryFile(filename, Transient);
        m_File.Load();
        OnSettingsLoaded();
        return true;
    }

    /// <summary>
    /// Collapses each run of non-word characters or underscores into one underscore, then
    /// lowercases, so "My  Save-1" becomes "my_save_1".
    /// </summary>
    protected static string GetCleanName(string name)
    {
        return Regex.Replace(name, @"[\W_]+", "_").ToLower();
    }

    /// <summary>
    /// The handler is copied to a local before the null check, so an unsubscribe between the check
    /// and the call cannot leave a null to invoke.
    /// </summary>
    private void OnSettingsLoaded()     { SettingsEventHandler handler = SettingsLoaded; if (handler != null) handler(this); }
    private void OnSettingsSaving()     { SettingsEventHandler handler = SettingsSaving; if (handler != null) handler(this); }
}
