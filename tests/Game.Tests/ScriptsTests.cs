using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The added VIP, gift-pack, bundle, share and sign-in scripts, each in the hierarchy it finds by path, driven
/// through the engine stand-in's frame loop; purchases and redeem codes go through the SDK stand-ins.
/// </summary>
public class ScriptsTests
{
	public ScriptsTests()
	{
		EngineHost.Reset();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// The native SDK calls the purchase and share callbacks of DuiHuanMa by name, as here.
	/// </summary>
	static void NativeCallback(DuiHuanMa target, string method, params object[] args)
	{
		typeof(DuiHuanMa).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
	}

	[Fact]
	public void ShareRewardArrivesOnTheFifthShare()
	{
		DuiHuanMa callbacks = new GameObject("DuiHuanMa").AddComponent<DuiHuanMa>();
		EngineHost.Step(0.1f);

		for (int i = 0; i < 4; i++)
		{
			NativeCallback(callbacks, "ShareJiangLi");
		}
		Assert.Equal(0, PlayerPrefs.GetInt("DinoTriceratops"));

		NativeCallback(callbacks, "ShareJiangLi");
		Assert.Equal(1, PlayerPrefs.GetInt("DinoTriceratops"));
	}

	[Fact]
	public void BundleCountsAsOwnedOnceAllItsModelsAre()
	{
		new GameObject("monzo").AddComponent<monzo>();
		PlayerPrefs.SetInt("Chopper", 1);
		EngineHost.Step(0.1f);
		Assert.Equal(0, PlayerPrefs.GetInt("bargain_BornToRide"));

		PlayerPrefs.SetInt("Chopper2", 1);
		EngineHost.Step(0.1f);
		Assert.Equal(1, PlayerPrefs.GetInt("bargain_BornToRide"));
	}

	[Fact]
	public void BuyThroughTheBillingStandInIsRefusedAndUnlocksNothing()
	{
		GameObject onebuy = new GameObject("ONEBUY");
		GameObject button = Child(onebuy, "Buy");
		button.AddComponent<ONEBUY>().onebuy = onebuy;
		EngineHost.Step(0.1f);

		button.SendMessage("OnMouseDown");
		EngineHost.Run(10);

		Assert.Equal(0, PlayerPrefs.GetInt("moto_race"));
		Assert.True(onebuy.activeSelf);
	}

	static DebugCanvas LoginScreen(bool tencentButton)
	{
		GameObject canvas = new GameObject("Canvas");
		DebugCanvas screen = canvas.AddComponent<DebugCanvas>();
		screen.ResultText = Child(canvas, "ResultText").AddComponent<Text>();
		screen.ResultText2 = Child(canvas, "ResultText2").AddComponent<Text>();
		screen.ResultBuy = Child(canvas, "ResultBuy").AddComponent<Text>();
		screen.WaitBlockerTextButton = Child(canvas, "WaitBlockerTextButton").AddComponent<Text>();
		screen.WaitBlocker = Child(canvas, "WaitBlocker");
		screen.WaitBlockerText = Child(screen.WaitBlocker, "WaitBlockerText").AddComponent<Text>();
		screen.PanelTestButton = Child(canvas, "PanelTestButton");
		screen.TencentButton = Child(canvas, "TencentButton");
		screen.TouchToStartButton = Child(canvas, "TouchToStartButton");
		screen.isTencentButton = tencentButton;
		DebugCanvas.tencentbuttonlock = true;
		return screen;
	}

	[Fact]
	public void LoginScreenOffersOnlyTheLoginButtonWhenNobodyIsSignedIn()
	{
		DebugCanvas screen = LoginScreen(true);
		EngineHost.Run(3);

		screen.Login_Visitor();
		EngineHost.Run(3);

		Assert.False(screen.WaitBlocker.activeSelf);
		Assert.True(screen.TencentButton.activeSelf);
		Assert.False(screen.TouchToStartButton.activeSelf);
	}

	[Fact]
	public void RedeemCodeWithNoServerAnswerGrantsNothing()
	{
		new GameObject("DuiHuanMa").AddComponent<DuiHuanMa>();
		DebugCanvas screen = LoginScreen(false);
		EngineHost.Run(3);
		Assert.True(screen.TouchToStartButton.activeSelf);

		screen.ButtonExchange();
		EngineHost.Run(10);

		Assert.Equal(0, PlayerPrefs.GetInt("youarelibao"));
		Assert.Equal(0, PlayerPrefs.GetInt("Libao"));
		Assert.Equal(0, PlayerPrefs.GetInt("youarevip"));
	}

	[Fact]
	public void StartupGiftPushLeadsToTheSignInPanelOncePerSession()
	{
		CloudLogin.Instance.isStart = true;
		PlayerPrefs.SetInt("ChaoZhiGift", 1);
		GameObject root = new GameObject("UI");
		GameObject push = Child(root, "libao");
		GameObject close = Child(Child(root, "Buttons"), "Close");
		GameObject signIn = Child(root, "Qiandao");
		signIn.SetActive(false);
		libao script = close.AddComponent<libao>();
		script.libaoo = push;
		script.QD = signIn;
		EngineHost.Step(0.1f);

		close.SendMessage("OnMouseDown");
		Assert.False(push.activeSelf);
		Assert.True(signIn.activeSelf);

		signIn.SetActive(false);
		push.SetActive(true);
		close.SendMessage("OnMouseDown");
		Assert.False(push.activeSelf);
		Assert.False(signIn.activeSelf);
	}
}
