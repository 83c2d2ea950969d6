/*
 * Stores settings as transient files under a "global" folder, reached by name through Load and
 * Exists; a null or empty name gives an Empty store with no backing file.
 */
using IO = System.IO;


public sealed class GlobalSettings : BaseSettings
{
    public static GlobalSettings Empty          { get { return new GlobalSettings(string.Empty); } }
    public static GlobalSettings Load(string name)
    {
        if (string.IsNullOrEmpty(name))
            return Empty;

        string  filename    = FileName(name);
        GlobalSettings ret  = new GlobalSettings(name);
        return ret.LoadSettings(filename) ? ret : Empty;
    }

    public static bool Exists(string name)  { return string.IsNullOrEmpty(name) ? false : Exists(FileName(name), true); }

    private GlobalSettings(string name) : base(name, true) { }
    private static string FileName(string name)
    {
        const   string  GLOBALS_FOLDER  = "global";         // dont localize because of future save import
        char            sep             = IO.Path.DirectorySeparatorChar;
        // The name is used unchanged, so "audio" gives "global/audio" where the separator is '/'.
        return  string.Format("{0}{2}{1}", GLOBALS_FOLDER, name, sep);
    }
}
