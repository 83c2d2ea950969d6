// Stand-in for the Google Play Games plugin's event hub (GPGManager): the cloud-save events are never raised, as nobody is signed in.
using System;

public static class GPGManager
{
	public static event Action<string> updateCloudDataForKeyFailedEvent;
	public static event Action<int, string> updateCloudDataForKeySucceededEvent;
	public static event Action<string> loadCloudDataForKeyFailedEvent;
	public static event Action<int, string> loadCloudDataForKeySucceededEvent;
}
