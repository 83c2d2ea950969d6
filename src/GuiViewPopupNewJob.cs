/// <summary>
/// Asks how a new job starts: as a copy of the model (button_Duplicate), with its paint only
/// (button_PaintjobOnly), or from scratch (button_New); closing it otherwise cancels.
/// </summary>
public sealed class GuiViewPopupNewJob : GuiViewModal
{
	private const string CLOSE_BUTTON = "CloseButton";

	public bool IsOpen
	{
		get { return Frontend != null && Frontend.Contains(name); }
	}

	public bool Cancel
	{
		get;
		private set;
	}

	public bool Duplicate
	{
		get;
		private set;
	}

	public bool PaintjobOnly
	{
		get;
		private set;
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		AddChoice("button_Duplicate", true, false);
		AddChoice("button_PaintjobOnly", false, true);
		AddChoice("button_New", false, false);

		GuiButton close = GetChild<GuiButton>(CLOSE_BUTTON, false);

		if (close != null)
		{
			close.Released += (GuiButton button) => { Close(); };
		}
	}

	protected override void OnOpen()
	{
		base.OnOpen();

		Cancel = true;
		Duplicate = false;
		PaintjobOnly = false;
	}

	private void AddChoice(string buttonName, bool duplicate, bool paintjobOnly)
	{
		GuiButton button = GetChild<GuiButton>(buttonName, false);

		if (button == null)
		{
			return;
		}

		button.Released += (GuiButton released) =>
		{
			Cancel = false;
			Duplicate = duplicate;
			PaintjobOnly = paintjobOnly;
			Close();
		};
	}
}
