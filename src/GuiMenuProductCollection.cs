/// <summary>
/// Lists only purchased products (m_OnlyPurchased is true) and keeps its layout in
/// GameSave.ItemsPerPageCollection, saved on every count change. It opens the hub collection when
/// shown and uses shop flag false for both badge counts and news clearing.
/// </summary>
public sealed class GuiMenuProductCollection : GuiMenuProductBase
{
	public GuiMenuProductCollection()
	{
	}

	protected override void OnInitialize()
	{
		m_OnlyPurchased = true;
		m_ItemsPerPage = GameSave.ItemsPerPageCollection;
		base.OnInitialize();
	}

	protected override void OnDeinitialize()
	{
		base.OnDeinitialize();
	}

	protected override void OnVisible()
	{
		base.OnVisible();
		Hub.Instance.OpenCollection();
	}

	protected override void OnActivated()
	{
		base.OnActivated();
		UpdateCategoryBadges(false);
	}

	protected override void OnHidden()
	{
		base.OnHidden();
	}

	protected override void OnClosed()
	{
		ClearNewsBadges(false);
		base.OnClosed();
	}

	protected override void OnCountChanged(int count)
	{
		base.OnCountChanged(count);
		GameSave.ItemsPerPageCollection = m_ItemsPerPage;
	}

	protected override void UpdateCategoryBadges()
	{
		UpdateCategoryBadges(false);
	}
}
