// Stand-in for the engine's UnityEngine.Cloud.Analytics service: starting it sends nothing.
namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static void StartSDK(string appId)
		{
		}
	}
}
