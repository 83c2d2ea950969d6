/*
 * Holds the widgets of one product tile found under a group: model and non-model images, a loading
 * image, a button, status groups and a "New" badge, plus the product index and type it shows. Init
 * looks these up, hides all but the loading image, applies the default material, and calls
 * Invalidate. Invalidate clears the product and calls SwitchGroup with None; subclasses override
 * SwitchGroup to choose which status is visible. A button release calls ReleasedAction, which
 * returns the tile's product from ProductIndexLoader, or null while the tile is busy.
 */
using UnityEngine;

public class GuiProductInfoBase
{
	/// <summary>
	/// These are bit flags, so states can be combined. All is 0x7F, with every flag set.
	/// </summary>
	public enum E_ProductStatus
	{
		None			= 0,
		Free			= 0x01,
		Ready			= 0x02,
		Buy				= 0x04,
		Downloading		= 0x08,
		Get				= 0x10,
		Update			= 0x20,
		Soon			= 0x40,

		All				= Free|Ready|Buy|Downloading|Get|Update|Soon
	}

	private const string MODEL_IMAGE		= "Box/ModelImage";
	private const string MODEL_BUTTON		= "Box/Button";
	private const string MODEL_LOADING_IMAGE		= "Box/LoadingImg";
	private const string NON_MODEL_IMAGE	= "Box/StickersImage";

	private const string MODEL_READY		= "/Ready";
	private const string MODEL_DOWNLOADING	= "/Downloading";
	private const string MODEL_GET			= "/Get";
	private const string NEW_STATUS			= "/New";

	public	GuiGroup	m_Group;
	public	GuiButton	m_Button;
	public	GuiImage	m_ModelImage;
	public	GuiImage	m_OtherImage;
	public	GuiImage	m_LoadingImage;
	public	int			m_ItemIndex;
	public	E_ProductType m_Type;
	public	GuiImage	m_NewBadge;

	protected	GuiScrollingList m_Scroller;

	protected	GuiGroup	m_ReadyGroup;
	protected	GuiGroup	m_DownloadingGroup;
	protected	GuiGroup	m_GetGroup;

	protected	E_ProductStatus	m_ActualState;

	public virtual void Init(GuiGroup group, GuiScrollingList scroller, Material defMat)
	{
		m_Group = group;
		m_Group.IsVisible = false;
		m_ModelImage = m_Group.GetChild<GuiImage>(MODEL_IMAGE, false);
		m_ModelImage.IsVisible = false;
		m_ModelImage.Material = defMat;
		m_OtherImage = m_Group.GetChild<GuiImage>(NON_MODEL_IMAGE, false);
		m_OtherImage.IsVisible = false;
		m_OtherImage.Material = defMat;
		m_Button = m_Group.GetChild<GuiButton>(MODEL_BUTTON, false);

		m_Scroller = scroller;

		m_LoadingImage = m_Group.GetChild<GuiImage>(MODEL_LOADING_IMAGE, false);
		m_LoadingImage.IsVisible = true;

		m_ReadyGroup = m_Group.GetChild<GuiGroup>(MODEL_READY, false);
		m_ReadyGroup.IsVisible = false;

		m_DownloadingGroup = m_Group.GetChild<GuiGroup>(MODEL_DOWNLOADING, false);
		m_DownloadingGroup.IsVisible = false;


		m_NewBadge = m_Group.GetChild<GuiImage>(NEW_STATUS, false);
		m_NewBadge.IsVisible = false;

		m_GetGroup = m_Group.GetChild<GuiGroup>(MODEL_GET, false);
		m_GetGroup.IsVisible = false;

		// Invalidate is virtual, so a subclass's Invalidate and SwitchGroup run here before the
		// button handler is attached.
		Invalidate();

		m_Button.Released += new GuiButtonHandler(OnButtonReleased);
		m_Button.InputOpacity = E_InputOpacity.Transparent;
	}

	public virtual void Invalidate()
	{
		m_ItemIndex = -1;
		m_Type = E_ProductType.None;

		SwitchGroup();
	}

	public virtual void SwitchGroup(E_ProductStatus st = E_ProductStatus.None)
	{
	}

	protected virtual ProductInfo ReleasedAction()
	{
		// Null is returned while the scroller is dragging, the image is still loading or a
		// download is running, so a tap at those times does nothing.
		if(m_Scroller.IsDragging){ return null; }
		if(m_LoadingImage.IsVisible){ return null; }
		if(m_DownloadingGroup.IsVisible){ return null; }
		// After Invalidate, index -1 and type None are passed to GetRawItem unchanged.
		return SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.GetRawItem(m_ItemIndex, m_Type);
	}


	void OnButtonReleased(GuiButton button)
	{
		// The result is not used here; subclasses act on it by overriding ReleasedAction.
		this.ReleasedAction();
	}
}
