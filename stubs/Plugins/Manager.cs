// Stand-in for the native plug-in manager (Plugins.Manager) that the hub starts once: there are no native plug-ins to start.
namespace Plugins
{
	public static class Manager
	{
		public static void InitPlugins()
		{
		}
	}
}
