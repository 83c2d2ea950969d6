using UnityEngine;
using System.Collections;

public class Advertisement : MonoBehaviour
{
	private enum E_AdvertisementPlatform
	{
		None,
		Chartboost,
		AppLovin,
		InnerActive
	}

	private static Advertisement m_Instance;
	private static bool m_AFInitialized;
	private static bool m_CBInitialized;
	private static bool m_ALInitialized;
	private static bool m_IAInitialized;
	private static bool m_TryingShowAd;

	public static Advertisement Instance
	{
		get
		{
			if(m_Instance == null)
			{
				var go = new GameObject("Advertisement");
				DontDestroyOnLoad(go);
				m_Instance = go.AddComponent<Advertisement>();
			}

			return m_Instance;
		}
		set
		{ m_Instance = value; }
	}

	#region Init

	public static void InitializeChartboost()
	{
		if(m_CBInitialized)
			return;

		bool init = GameSettings.Generic.ChartboostWeight >= 0.01f;

		ChartBoost.Init(init, (bool enabled) =>
			{
				if(!enabled)
					InputManager.FlushInput();
				InputManager.Enabled = enabled;
			});

		m_CBInitialized = true;
	}

	public static void InitializeAppLovin()
	{
		if(m_ALInitialized)
			return;

		m_ALInitialized = true;
	}

	public static void InitializeAppsFlyer()
	{
		if (m_AFInitialized)
			return;

		m_AFInitialized = true;

		if (!GameSettings.Generic.UseAppsFlyerOnAndroid)
			return;
	}

	public static string GetAppsFlyerUID()
	{
		var result = string.Empty;
		if(GameSettings.Generic.UseAppsFlyerOnAndroid && result == null)
		    result = string.Empty;
		return result;
	}
	
	public static void InitializeInnerActive()
	{
		if(m_IAInitialized)
			return;

		m_IAInitialized = true;
	}
	#endregion
	
	#region Show
	public void ShowInterstitialAd(bool overrideTimeRestriction = false)
	{
		if(!(m_CBInitialized || m_ALInitialized || m_IAInitialized) || !Tutorial.Instance.finished)
			return;

		if(overrideTimeRestriction || CanShowInterstitialAd())
		{
			if(!m_TryingShowAd)
			{
				m_TryingShowAd = true;
				StartCoroutine(ShowAd_Coroutine());
			}
		}
	}
	
	private IEnumerator ShowAd_Coroutine()
	{
		bool isChartBoostAvailable = ChartBoost.IsEnabled;
		int innerActiveLoadDelay = GameSettings.Generic.GetInnerActiveLoadDelay;
		
		yield return StartCoroutine(WaitForModel());
		
		if(!AssemblingFreeModel())
		{
			m_TryingShowAd = false;
			yield break;
		}
		
		
		E_AdvertisementPlatform showAdsSource = E_AdvertisementPlatform.None;

		// chartboost caching
		if(isChartBoostAvailable && !ChartBoost.HasCachedInterstitial())
			ChartBoost.CacheInterstitial();
		
		if(!isChartBoostAvailable)
			innerActiveLoadDelay = 0;
		
		yield return new WaitForSeconds(0.5f);
		
		for(int i = 0; i < 5; i++)
		{
			if(showAdsSource == E_AdvertisementPlatform.None)
			{
#if UNITY_WINRT
				showAdsSource = GetAdvertisementPlatform(isChartBoostAvailable, false, false);
#elif UNITY_IOS
				showAdsSource = GetAdvertisementPlatform(isChartBoostAvailable, true, false);
#elif UNITY_ANDROID
				showAdsSource = GetAdvertisementPlatform(isChartBoostAvailable, true, false);
#endif
			}
			
			// do not show more that 1 ad
			if(showAdsSource != E_AdvertisementPlatform.None)
			{
				i = 5;
				SetNextAdTime();
				
				switch(showAdsSource)
				{
				case E_AdvertisementPlatform.Chartboost:
					ChartBoost.ShowInterstitial();
					break;
				case E_AdvertisementPlatform.AppLovin:
					break;
				case E_AdvertisementPlatform.InnerActive:
					break;
				}
			}
			yield return new WaitForSeconds(2f);
		}
		
		m_TryingShowAd = false;
	}
	
	private IEnumerator WaitForModel()
	{
		while(Game.Instance.Model == null)
			yield return null;
	}

	private static bool AssemblingFreeModel()
	{
		var currentModel = Game.Instance.Model;
		if(currentModel != null && currentModel.ProductInfo != null)
		{
			if(TelrotroUtils.IsBuiltInProduct(currentModel.ProductInfo) || TelrotroUtils.IsTutorialModel(currentModel.ProductInfo))
				return true;

			return currentModel.ProductInfo.Free;
		}

		return true;
	}

	private static bool CanShowInterstitialAd()
	{
		System.DateTime now = System.DateTime.Now, nextAdTime = new System.DateTime();
		string nextAdTimeStr = GameSave.NextAdTime;
		bool canShow = true;
		try
		{
			nextAdTime = System.DateTime.Parse(nextAdTimeStr);
			if(now < nextAdTime)
			{
				Debug.Log("ADS: Next ad " + nextAdTimeStr);
				// nextAdTime too far ahead
				if(nextAdTime > now + System.TimeSpan.FromSeconds(2.0f * GameSettings.Generic.NextInterstitialAdDelaySeconds))
					SetNextAdTime();

				canShow = false;
			}
		}
		catch(System.FormatException)
		{

		}
		return canShow;
	}
	
	private static void SetNextAdTime()
	{
		GameSave.NextAdTime = (System.DateTime.Now + System.TimeSpan.FromSeconds(GameSettings.Generic.NextInterstitialAdDelaySeconds)).ToString();
	}
	
	private static E_AdvertisementPlatform GetAdvertisementPlatform(bool isChartBoostAvailable, bool isAppLovinAvailable, bool isInnerActiveAvailable)
	{
		float
			cbWeight = isChartBoostAvailable && GameSettings.Generic.ChartboostWeight >= 0.01f && ChartBoost.HasCachedInterstitial() ? 
				GameSettings.Generic.ChartboostWeight : 0.0f;

		return E_AdvertisementPlatform.None;
	}

	#endregion
}
