using System.Reflection;
using UnityEngine;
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

	/// <summary>
	/// The native SDK calls the purchase and share callbacks of DuiHuanMa by name, as here.
	/// </summary>
	static void NativeCallback(DuiHuanMa target, string method, params object[] args)
	{
		typeof(DuiHuanMa).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
	}

	[Fact]
	public void StartupGiftPushLeadsToTheSignInPanelOncePerSession()
	{
		CloudLogin.Instance.isStart = true;
		PlayerPrefs.SetInt("ChaoZhiGift", 1);
		GameObject root = new GameObject("UI");
		GameObject push = Scenes.Make("libao", root);
		GameObject close = Scenes.Make("Close", Scenes.Make("Buttons", root));
		GameObject signIn = Scenes.Make("Qiandao", root);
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

	static GuiText Label(GameObject parent, string name)
	{
		return Scenes.Make(name, parent).AddComponent<GuiText>();
	}

	/// <summary>
	/// Seconds within the month, the clock that viptime keeps its start in.
	/// </summary>
	static int MonthSeconds()
	{
		System.DateTime now = System.DateTime.Now;
		return now.Day * 86400 + now.Hour * 3600 + now.Minute * 60 + now.Second;
	}

	static void VipCountdown(out GameObject root, out GuiText vipLabel)
	{
		root = new GameObject("Hub");
		vipLabel = Label(Scenes.Make("VIPQD", root), "Label1");
		Label(Scenes.Make("QDTX", root), "Label");
		Label(Scenes.Make("Badge", Scenes.Make("button_vip", root)), "Time").gameObject.AddComponent<viptime>();
	}

	[Fact]
	public void VipWindowCountsDownAndClosesAfterSevenDays()
	{
		GameObject root;
		GuiText vipLabel;
		VipCountdown(out root, out vipLabel);
		EngineHost.Run(3, 0.1f);
		Assert.Equal("VIP特权倒计时:6天23时59分", vipLabel.Text);
		EngineHost.Run(60, 1f);
		Assert.Equal("VIP特权倒计时:6天23时58分", vipLabel.Text);
		Assert.Equal(0, PlayerPrefs.GetInt("vipbegintime"));

		// the next launch comes seven days after the first
		Object.Destroy(root);
		EngineHost.Step(0.1f);
		PlayerPrefs.SetInt("vipbijiaotime1", MonthSeconds() - 604800);
		VipCountdown(out root, out vipLabel);
		EngineHost.Run(3, 0.1f);
		Assert.Equal(1, PlayerPrefs.GetInt("vipbegintime"));
		Assert.Equal(1, PlayerPrefs.GetInt("viptimeout"));

		// the gift pack bought after the window no longer makes the player a VIP
		DuiHuanMa callbacks = new GameObject("DuiHuanMa").AddComponent<DuiHuanMa>();
		GameObject push = new GameObject("libao");
		push.AddComponent<libao>().libaoo = push;
		EngineHost.Step(0.1f);
		NativeCallback(callbacks, "DuihuanMa", "gamegift");
		Assert.Equal(1, PlayerPrefs.GetInt("Fokker"));
		Assert.Equal(0, PlayerPrefs.GetInt("youarevip"));
	}

	[Fact]
	public void WonDailyChallengeGrantsTheNextPhotoRewardOnce()
	{
		WanChengRenWu.time = 1;
		PlayerPrefs.SetInt("tiaozhanjl", 8);
		GameObject root = new GameObject("Gui");
		GameObject result = Scenes.Make("tiaozhan", Scenes.Make("Screen_GameMode", root));
		result.SetActive(false);
		Label(result, "Label");
		GuiText reward = Label(result, "Label1");
		GameObject challenge = Scenes.Make("Challenge", Scenes.Make("Screen_Hub", root));
		Label(Scenes.Make("jishi", challenge), "Label");
		GameObject retry = Scenes.Make("tiaozhan", challenge);
		Label(retry, "Label");
		Label(retry, "Label1");
		WanChengRenWu script = challenge.AddComponent<WanChengRenWu>();
		script.text1 = new GameObject("Progress").AddComponent<GuiText>();
		EngineHost.Run(3, 0.1f);
		Assert.False(result.activeSelf);

		script.text1.Text = "100";
		EngineHost.Run(3, 0.1f);

		Assert.True(result.activeSelf);
		Assert.Equal("奖励:黑细线边框", reward.Text);
		Assert.Equal(9, PlayerPrefs.GetInt("tiaozhanjl"));
		Assert.Equal(4, PlayerPrefs.GetInt("meirirenwu"));
		Assert.Equal(0, WanChengRenWu.time);
	}
}
