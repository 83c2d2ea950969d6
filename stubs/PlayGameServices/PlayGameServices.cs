// Stand-in for the Google Play Games plugin (PlayGameServices): never signed in, so no cloud data is stored or loaded.
public static class PlayGameServices
{
	public static bool isSignedIn()
	{
		return false;
	}

	public static void setStateData(string data, int key)
	{
	}

	public static void updateCloudDataForKey(int key, bool option)
	{
	}

	public static void loadCloudDataForKey(int key, bool option)
	{
	}
}
