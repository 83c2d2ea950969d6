using UnityEngine;

/// <summary>
/// The stars button of the hub (on "/ExpertStarsButton"): its label shows the stars won in expert mode out
/// of all there are, refreshed whenever its menu opens or comes back on top.
/// </summary>
public class GuiFakeExpertStars : MonoBehaviour
{
	private GuiButton m_Button;
	private bool m_ShowWithoutStars;

	/// <summary>
	/// Called by the owning menu; without showWithoutStars the button hides until a star is won.
	/// </summary>
	public void OnInitialize(GuiView owner, bool showWithoutStars)
	{
		m_Button = GetComponent<GuiButton>();
		m_ShowWithoutStars = showWithoutStars;
	}

	public void OnDeinitialize()
	{
		m_Button = null;
	}

	public void OnOpen()
	{
		Refresh();
	}

	public void OnActivated()
	{
		Refresh();
	}

	public void OnClosed()
	{
	}

	private void Refresh()
	{
		VoucherManager vouchers = SingletonMonoBehaviourPersistent<VoucherManager>.Instance;

		if (m_Button == null || vouchers == null)
		{
			return;
		}

		m_Button.Text = string.Format("{0}/{1}", vouchers.AchievedStars, vouchers.TotalStars);
		m_Button.IsVisible = m_ShowWithoutStars || vouchers.AchievedStars > 0;
	}
}
