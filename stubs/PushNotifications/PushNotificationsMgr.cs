// Stand-in for the push-notification plugin (CALRIRO.Plugins.PushNotifications.PushNotificationsMgr): no device to register and no notifications to clear.
namespace CALRIRO.Plugins.PushNotifications
{
	public static class PushNotificationsMgr
	{
		public static void RegisterForPushNotifications()
		{
		}

		public static void ClearApplicationIconBadgeNumber()
		{
		}

		public static void ClearNotificationCenter()
		{
		}
	}
}
