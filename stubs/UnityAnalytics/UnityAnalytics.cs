// Stand-in for the engine's cloud analytics service (UnityEngine.Cloud.Analytics.UnityAnalytics): sends nothing, there is no network.
namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static void StartSDK(string appId)
		{
		}
	}
}
