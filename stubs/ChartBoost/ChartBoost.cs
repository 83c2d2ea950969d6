// Stand-in for the ChartBoost ads plugin (ChartBoost): never enabled, nothing cached, no ad is ever shown.
using System;

public static class ChartBoost
{
	public static bool IsEnabled
	{
		get { return false; }
	}

	public static void Init(bool enable, Action<bool> inputEnabled)
	{
	}

	public static bool HasCachedInterstitial()
	{
		return false;
	}

	public static void CacheInterstitial()
	{
	}

	public static void ShowInterstitial()
	{
	}
}
