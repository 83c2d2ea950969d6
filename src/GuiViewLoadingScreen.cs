using System.Collections;
using UnityEngine;

/// <summary>
/// The loading screen: a progress bar, and one child group per loading target (named as the target), of
/// which the one of the current target is shown. It covers the screen: the views below it are hidden while
/// it is stacked, and shown again after it goes.
/// </summary>
public sealed class GuiViewLoadingScreen : GuiView
{
	public enum E_LoadingTarget
	{
		Hub,
		Tutorial,
		Cardboard,
		Workshop,
	}

	private const string PROGRESS_BAR = "progressBar";

	private static E_LoadingTarget m_Target;

	public GuiProgressBar progressBar
	{
		get;
		private set;
	}

	public GuiViewLoadingScreen()
	{
		InputOpacity = E_InputOpacity.Opaque;
	}

	/// <summary>
	/// What the next loading screen shows. The hub passes coldStart on the game's first load; the screen
	/// looks the same then.
	/// </summary>
	public static void SetLoadingTarget(E_LoadingTarget target, bool coldStart = false)
	{
		m_Target = target;
	}

	/// <summary>
	/// The target of loading a scene: the hub for "hub", the workshop otherwise.
	/// </summary>
	public static void SetLoadingTarget(string scene)
	{
		SetLoadingTarget(scene == "hub" ? E_LoadingTarget.Hub : E_LoadingTarget.Workshop);
	}

	/// <summary>
	/// Fills the progress bar over a time between the shortest and the longest seconds given.
	/// </summary>
	public IEnumerator ShowForInterval(int minSeconds, int maxSeconds)
	{
		float duration = Random.Range((float)minSeconds, (float)maxSeconds);
		float start = Time.time;

		progressBar.SetValue(0f);

		while (Time.time - start < duration)
		{
			progressBar.SetValue((Time.time - start) / duration);

			yield return null;
		}

		progressBar.SetValue(1f);
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		progressBar = GetChild<GuiProgressBar>(PROGRESS_BAR, false) ?? GetChild<GuiProgressBar>(true);
	}

	protected override void OnOpen()
	{
		base.OnOpen();

		progressBar.SetValue(0f);

		foreach (E_LoadingTarget target in System.Enum.GetValues(typeof(E_LoadingTarget)))
		{
			GuiBehaviour group = GetChild(target.ToString(), false);

			if (group != null)
			{
				group.IsVisible = target == m_Target;
			}
		}
	}
}
