using System;
using UnityEngine;

/// <summary>
/// The tutorial's hint panel (on the GuiGroup "tutorial_Hint" of the tutorial screen): it shows the text of
/// textId in its "Label" and fades in and out. TutorialHintIsShown is raised once it is fully shown,
/// TutorialHintDone once it is hidden, which the tutorial waits for before moving to the next step.
/// </summary>
public class TutorialHint : MonoBehaviour
{
	public enum E_ShowType
	{
		Immediately,
		GreenFade,
		NormalFade,
		Minimize,
		Cross,
		TapAndCross,
	}

	private const string LABEL = "Label";

	[SerializeField] private float m_FadeTime = 0.3f;

	public event Action TutorialHintDone;
	public event Action TutorialHintIsShown;

	private int m_TextId;
	private bool m_Showing;
	private bool m_Fading;

	/// <summary>
	/// The text ID of the hint; 0 is none.
	/// </summary>
	public int textId
	{
		get { return m_TextId; }
		set
		{
			m_TextId = value;

			GuiText label = Group.GetChild<GuiText>(LABEL, false);

			if (label != null && value != 0)
			{
				label.TextID = value;
			}
		}
	}

	private GuiBehaviour Group
	{
		get { return GetComponent<GuiBehaviour>(); }
	}

	/// <summary>
	/// Shows or hides the panel, at once for Immediately and with a fade otherwise.
	/// </summary>
	public void Show(bool show, E_ShowType showType)
	{
		GuiBehaviour group = Group;

		m_Showing = show;

		if (show)
		{
			group.IsVisible = true;
		}

		if (showType == E_ShowType.Immediately || m_FadeTime <= 0f || !group.IsVisible)
		{
			group.FadeAlpha = show ? 1f : 0f;
			Finish();
			return;
		}

		m_Fading = true;
	}

	protected void Update()
	{
		if (!m_Fading)
		{
			return;
		}

		GuiBehaviour group = Group;
		float step = Time.deltaTime / m_FadeTime;

		group.FadeAlpha = Mathf.Clamp01(group.FadeAlpha + (m_Showing ? step : -step));

		if (group.FadeAlpha == (m_Showing ? 1f : 0f))
		{
			Finish();
		}
	}

	private void Finish()
	{
		m_Fading = false;

		if (m_Showing)
		{
			if (TutorialHintIsShown != null)
			{
				TutorialHintIsShown();
			}
		}
		else
		{
			Group.IsVisible = false;

			if (TutorialHintDone != null)
			{
				TutorialHintDone();
			}
		}
	}
}
