using UnityEngine;

/// <summary>
/// A short message: ShowToast puts it on top with the text in its "Text" label, and it closes itself after
/// its duration.
/// </summary>
public class GuiViewPopupToast : GuiView
{
	public const string TEXT = "Text";

	[SerializeField] private float m_Duration = 3f;

	private float m_CloseTime;

	public void ShowToast(int textId)
	{
		ShowToast(TextDatabase.Localize[textId]);
	}

	public void ShowToast(string text)
	{
		GuiText label = GetChild<GuiText>(TEXT, false);

		if (label != null)
		{
			label.Text = text;
		}

		m_CloseTime = Time.time + m_Duration;

		Frontend.PushView(this);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (Time.time >= m_CloseTime)
		{
			Close();
		}
	}
}
