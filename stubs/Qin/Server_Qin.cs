// Stand-in for the Qin resource and version server (Server_Qin): there is nothing to download, so loading is done (100%),
// nothing failed, the version is current, and the server is not online.
public class Server_Qin
{
	static readonly Server_Qin m_Instance = new Server_Qin();

	public static int ServerProgress = 100;
	public static bool LoadFailed;
	public static int LoadFailedNumber;
	public static string LoadFailedWord = string.Empty;
	public static bool IsOnline;
	public static bool IsOnlineUpdate;

	public bool ReloadresouceNeed;

	public static Server_Qin Instance
	{
		get { return m_Instance; }
	}
}
