/// <summary>
/// Addresses of the files on the game's server. The server's root comes from the setting "Url" of
/// the global settings "server" (on this machine a file:// folder, see server/ in the repository);
/// with no root set there is no server and every address is null.
/// </summary>
public static class DLC
{
	public const string SERVER_SETTINGS = "server";
	public const string SERVER_URL_KEY = "Url";

	public static string ServerUrl
	{
		get { return GlobalSettings.Load(SERVER_SETTINGS).GetString(SERVER_URL_KEY, string.Empty); }
	}

	public static string GetProductIndexVersionUrl()
	{
		return GetUrl("ProductIndexVersion.json");
	}

	public static string GetProductIndexUrl(int version)
	{
		return GetUrl(string.Format("{0}/ProductIndex.json", version));
	}

	public static string GetGameSettingsUrl()
	{
		return GetUrl("GameSettings.json");
	}

	public static string GetTextsUrl(string id)
	{
		return GetUrl(string.Format("Texts/{0}.txt", id));
	}

	public static string GetProductUrl(int version, ProductInfo info)
	{
		return GetUrl(string.Format("{0}/Packages/{1}.unity3d", version, info.PackageName));
	}

	public static string GetProductBoxArtUrl(int version, ProductInfo info)
	{
		return GetUrl(string.Format("{0}/BoxArts/{1}.png", version, info.PackageName));
	}

	public static string GetDomeUrl(int version, string domeName)
	{
		return GetUrl(string.Format("{0}/Domes/{1}.unity3d", version, domeName));
	}

	private static string GetUrl(string path)
	{
		string root = ServerUrl;
		if (string.IsNullOrEmpty(root))
		{
			return null;
		}
		return root.TrimEnd('/') + "/" + path;
	}
}
