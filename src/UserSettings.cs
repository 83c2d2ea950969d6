/*
 * Stores per-user, non-transient settings under a "users" folder, with a subfolder per user and a
 * named file per store, named "settings" by default. A null or empty username or name gives an
 * Empty store from Load and false from Exists.
 */
using IO = System.IO;


public sealed class UserSettings : BaseSettings
{
    public readonly         string      Username;

    public static UserSettings Empty            { get { return new UserSettings(string.Empty, string.Empty); } }
    public static UserSettings Load(string username, string name = "settings")
    {
        if (string.IsNullOrEmpty(username))
            return Empty;
        if (string.IsNullOrEmpty(name))
            return Empty;

        string          filename    = FileName(username, name);
        UserSettings    ret         = new UserSettings(username, name);
        return ret.LoadSettings(filename) ? ret : Empty;
    }

    public static bool Exists(string username, string name = "settings")
    {
        if (string.IsNullOrEmpty(username))
            return false;
        if (string.IsNullOrEmpty(name))
            return false;

        string filename = FileName(username, name);
        return Exists(filename, false);
    }

    private UserSettings(string username, string name) : base(name, false)
    {
        Username                    = username;
    }
    private static string FileName(string username, string name)
    {
        const   string  USERS_FOLDER    = "users";              // dont localize because of future save import
        char            sep             = IO.Path.DirectorySeparatorChar;
        // Both parts are cleaned, so username "Player One" with name "settings" gives
        // "users/player_one/.settings" where the separator is '/'.
        return  string.Format("{0}{3}{1}{3}.{2}", USERS_FOLDER, GetCleanName(username) , GetCleanName(name), sep);
    }
}
