/*
 * Starts the Unity Analytics SDK with a fixed app id string when the component starts.
 */
using UnityEngine.Cloud.Analytics;

public class UnityAnalyticsIntegration : UnityEngine.MonoBehaviour
{
	private void Start()
	{
		UnityEngine.Cloud.Analytics.UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_APP_ID");
	}

	private void Update()
	{
	}
}
