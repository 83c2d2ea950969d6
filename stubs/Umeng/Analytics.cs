// Stand-in for the Umeng analytics SDK (Umeng.Analytics): sends nothing, there is no network.
namespace Umeng
{
	public static class Analytics
	{
		public static string AppKey;
		public static string ChannelId;

		public static void onResume(string appKey, string channelId)
		{
		}

		public static void onPause()
		{
		}

		public static void onKillProcess()
		{
		}
	}
}
