// Stand-in for the Qin channel SDK (Plugin_Qin): sign-in, ads, sharing, billing and redeem codes.
// Nobody is signed in, no ad plays, nothing is shared, no purchase is paid and no redeem code is accepted: nothing is granted.
using UnityEngine;

public class Plugin_Qin
{
	static readonly Plugin_Qin m_Instance = new Plugin_Qin();

	/// <summary>
	/// Sign-in state; all false: not signed in.
	/// </summary>
	public static bool isQQlogin;
	public static bool iswechatlogin;
	public static bool isdiffQQlogin;
	public static bool isdiffwechatlogin;

	/// <summary>
	/// The SDK's signature check result; no check is made here.
	/// </summary>
	public static bool MD5March;

	public static Plugin_Qin Instance
	{
		get { return m_Instance; }
	}

	/// <summary>
	/// Would open the redeem-code entry; no server answers, so no code is accepted.
	/// </summary>
	public static void Exchange()
	{
		Debug.Log("Plugin_Qin: redeem code not accepted (no server)");
	}

	public void TencentAcount(string account)
	{
	}

	public void TencentLogin(int kind)
	{
		Debug.Log("Plugin_Qin: not signed in");
	}

	public void TencentLoginOut()
	{
	}

	public void ShowAd(int slot)
	{
	}

	public void RewardAd(int slot)
	{
	}

	public void SharePNG(string path, bool flag)
	{
	}

	public void UploadClick()
	{
	}

	public void Exit(bool flag)
	{
		Application.Quit();
	}

	public void Buy(string productName, object info, string unlockKey, string kindLabel, bool flag)
	{
		Debug.Log("Plugin_Qin: " + productName + " not paid");
	}
}
