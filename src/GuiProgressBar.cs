using UnityEngine;

/// <summary>
/// A bar filled from the left to Value (0..1); its GuiText child named Label, where it has one, shows the value in
/// whole percent.
/// </summary>
[AddComponentMenu("Gui/Widget/GuiProgressBar")]
public class GuiProgressBar : GuiWidget
{
	[SerializeField, Range(0f, 1f)] private float m_Value;

	public float Value
	{
		get { return m_Value; }
	}

	public void SetValue(float value)
	{
		m_Value = Mathf.Clamp01(value);

		GuiText label = GetChild<GuiText>("Label", false);

		if (label != null)
		{
			label.Text = Mathf.RoundToInt(m_Value * 100f).ToString();
		}
	}
}
