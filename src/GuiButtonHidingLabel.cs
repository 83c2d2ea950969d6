using UnityEngine;

/// <summary>
/// A button whose label shows when its text is set and fades out a while later.
/// </summary>
[AddComponentMenu("Gui/Widget/GuiButtonHidingLabel")]
public class GuiButtonHidingLabel : GuiButton
{
	[SerializeField] private float m_ShowTime = 2f;
	[SerializeField] private float m_FadeTime = 0.5f;

	[System.NonSerialized] private float m_ShownAt = float.NegativeInfinity;

	/// <summary>
	/// When set, setting the same text again does not show the label again.
	/// </summary>
	public bool FadeOnlyOnChange
	{
		get;
		set;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		GuiText label = GetLabel(LABEL);

		if (label == null)
		{
			return;
		}

		float fading = Time.time - m_ShownAt - m_ShowTime;

		label.FadeAlpha = fading <= 0f ? 1f : (m_FadeTime > 0f ? 1f - fading / m_FadeTime : 0f);
	}

	internal override void OnLabelSet_Internal(bool changed)
	{
		if (changed || !FadeOnlyOnChange)
		{
			m_ShownAt = Time.time;
		}
	}
}
