using System;

/// <summary>
/// A question: the accept button answers yes, the cancel and close buttons (and the back key) no. When it
/// closes, HasClosed gets the answer; the handlers are dropped then, as the popup is used again.
/// </summary>
public class GuiViewPopupYesNo : GuiViewPopupBase
{
	public const string YES_BUTTON = "AcceptButton";
	public const string NO_BUTTON = "CancelButton";
	public const string CLOSE_BUTTON = "CloseButton";

	public Action<bool> HasClosed;

	private bool m_Result;

	protected override void OnInitialize()
	{
		base.OnInitialize();

		AddAnswer(YES_BUTTON, true);
		AddAnswer(NO_BUTTON, false);
		AddAnswer(CLOSE_BUTTON, false);
	}

	protected override void OnOpen()
	{
		base.OnOpen();

		m_Result = false;
	}

	protected override void OnClosed()
	{
		base.OnClosed();

		Action<bool> hasClosed = HasClosed;

		HasClosed = null;

		OnAnswered(m_Result);

		if (hasClosed != null)
		{
			hasClosed(m_Result);
		}
	}

	protected override void OnHandleEvent()
	{
		base.OnHandleEvent();
	}

	/// <summary>
	/// Called with the answer as the popup closes, before HasClosed.
	/// </summary>
	internal virtual void OnAnswered(bool result)
	{
	}

	private void AddAnswer(string buttonName, bool result)
	{
		GuiButton button = GetChild<GuiButton>(buttonName, false);

		if (button == null)
		{
			return;
		}

		button.Released += (GuiButton released) =>
		{
			m_Result = result;
			Close();
		};
	}
}
