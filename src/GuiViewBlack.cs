/// <summary>
/// A dark backdrop pushed under a popup; it closes itself when that popup is gone and it is the top again.
/// </summary>
public sealed class GuiViewBlack : GuiViewModal
{
	private bool m_Covered;

	protected override void OnOpen()
	{
		base.OnOpen();

		m_Covered = false;
	}

	protected override void OnDeactivated()
	{
		base.OnDeactivated();

		m_Covered = true;
	}

	protected override void OnActivated()
	{
		base.OnActivated();

		if (m_Covered)
		{
			Close();
		}
	}
}
