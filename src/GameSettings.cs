using System;
using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// Settings the game's server hands out (GameSettings.json beside the product index). Until they
/// arrive the defaults below hold and IsSynchronized is false; each arrival raises Changed.
/// </summary>
public static class GameSettings
{
	public class GenericSettings
	{
		public float ChartboostWeight;
		public bool UseAppsFlyerOnAndroid;
		public int GetInnerActiveLoadDelay;
		public float NextInterstitialAdDelaySeconds = 180.0f;
		public string URLContest = string.Empty;
		public string EmailContest = string.Empty;
		/// <summary>
		/// The running photo contest, as UTC times "yyyy-MM-dd HH:mm:ss"; empty when there is none.
		/// </summary>
		public string ContestStart = string.Empty;
		public string ContestEnd = string.Empty;
	}

	public class SocialSettings
	{
		public int NewsInSocialClub;
	}

	/// <summary>
	/// The layout of GameSettings.json.
	/// </summary>
	private class SettingsFile
	{
		public GenericSettings Generic;
		public SocialSettings Social;
		public GameplaySettings Gameplay;
		public ShopSettings Shop;
	}

	public static event Action Changed;

	public static bool IsSynchronized
	{
		get; private set;
	}

	public static GenericSettings Generic
	{
		get; private set;
	}

	public static SocialSettings Social
	{
		get; private set;
	}

	public static GameplaySettings Gameplay
	{
		get; private set;
	}

	public static ShopSettings Shop
	{
		get; private set;
	}

	static GameSettings()
	{
		Generic = new GenericSettings();
		Social = new SocialSettings();
		Gameplay = new GameplaySettings();
		Shop = new ShopSettings();
	}

	/// <summary>
	/// Starts fetching the settings from the server; without a server the defaults stay.
	/// </summary>
	public static void Load()
	{
		string url = DLC.GetGameSettingsUrl();
		if (string.IsNullOrEmpty(url))
		{
			return;
		}

		Coroutines.Start(Load_Coroutine(url), true);
	}

	private static IEnumerator Load_Coroutine(string url)
	{
		WWW www = new WWW(url);
		while (!www.isDone)
		{
			yield return null;
		}

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("GameSettings: " + www.error);
			yield break;
		}

		SettingsFile file;
		try
		{
			file = JsonMapper.ToObject<SettingsFile>(www.text);
		}
		catch (JsonException e)
		{
			Debug.Log("GameSettings: " + e.Message);
			yield break;
		}

		// A section missing from the file keeps its current values.
		Generic = file.Generic ?? Generic;
		Social = file.Social ?? Social;
		Gameplay = file.Gameplay ?? Gameplay;
		Shop = file.Shop ?? Shop;
		IsSynchronized = true;

		if (Changed != null)
		{
			Changed();
		}
	}
}
