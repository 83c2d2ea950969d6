/*
 * Keeps this object alive across scene loads and reports app start, alternating pause/resume
 * callbacks and quit to the Umeng Analytics SDK.
 */
using System;
using Umeng;

public class UmengManager : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Starts true, so the first OnApplicationPause reports onPause, the next onResume, flipping
	/// after each call.
	/// </summary>
	private bool isPause = true;

	private void Start()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.transform.gameObject);
		Analytics.onResume(Analytics.AppKey, Analytics.ChannelId);
	}

	private void OnApplicationPause()
	{
		if (this.isPause)
		{
			Analytics.onPause();
		}
		else
		{
			Analytics.onResume(Analytics.AppKey, Analytics.ChannelId);
		}
		this.isPause = !this.isPause;
	}

	private void OnApplicationQuit()
	{
		Analytics.onKillProcess();
	}
}
