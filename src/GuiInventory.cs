using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The parts list of the workbench (on the inventory's scrolling list): one button per loose group of the
/// model (of the box's current bag, when the model comes in a box), equal parts that fit in several
/// places sharing one button. Dragging a button out of the list drags its part onto the model; the parts that the
/// manual's open page asks for can be dragged.
/// </summary>
public class GuiInventory : MonoBehaviour, IGuiListDataProvider
{
	[SerializeField] private Vector2 m_IconSize = new Vector2(128f, 128f);

	private GuiScrollingList m_List;
	private Model m_Model;
	private readonly List<InventoryButton> m_Buttons = new List<InventoryButton>();
	private GuiInventoryRenderer m_Dragged;

	int IGuiListDataProvider.ItemsCount
	{
		get { return m_Buttons.Count; }
	}

	void IGuiListDataProvider.UpdateRenderer(int index, GuiBehaviour renderer)
	{
		GuiInventoryRenderer inventoryRenderer = renderer as GuiInventoryRenderer;

		if (inventoryRenderer == null)
		{
			return;
		}

		inventoryRenderer.IsDragged = inventoryRenderer == m_Dragged;
		inventoryRenderer.Data = m_Buttons[index];
	}

	public void OnInitialize()
	{
		m_List = GetComponent<GuiScrollingList>();
		m_List.DataProvider = this;
		m_List.ItemDragging += OnItemDragging;
		m_List.ItemDragged += OnItemDragged;

		Game.Instance.ModelPreChange += OnModelPreChange;
		Game.Instance.ModelPostChange += OnModelPostChange;
		Game.Instance.AssemblyManual.RequiredParts += OnRequiredParts;
		SingletonMonoBehaviourPersistent<Tutorial>.Instance.AdvanceTutorial += OnAdvanceTutorial;

		SetModel(Game.Instance.Model);
	}

	public void OnDeinitialize()
	{
		if (m_List != null)
		{
			m_List.DataProvider = null;
			m_List.ItemDragging -= OnItemDragging;
			m_List.ItemDragged -= OnItemDragged;
		}

		if (Game.Instance != null)
		{
			Game.Instance.ModelPreChange -= OnModelPreChange;
			Game.Instance.ModelPostChange -= OnModelPostChange;

			if (Game.Instance.AssemblyManual != null)
			{
				Game.Instance.AssemblyManual.RequiredParts -= OnRequiredParts;
			}
		}

		if (SingletonMonoBehaviourPersistent<Tutorial>.Instance != null)
		{
			SingletonMonoBehaviourPersistent<Tutorial>.Instance.AdvanceTutorial -= OnAdvanceTutorial;
		}

		SetModel(null);
	}

	/// <summary>
	/// Shows the list, made anew from the model's loose groups, or hides it.
	/// </summary>
	public void Show(bool show)
	{
		m_List.IsVisible = show;

		if (show)
		{
			CreateButtons();
		}
	}

	/// <summary>
	/// Renders the buttons' icons again (after the parts were painted, for example).
	/// </summary>
	public void RepaintButtons()
	{
		foreach (InventoryButton button in m_Buttons)
		{
			button.RenderIcon(true);
			button.invalidate = true;

			if (button.material != null)
			{
				button.material.SetTexture("_MainTex", button.texture);
			}
		}

		m_List.Invalidate();
	}

	/// <summary>
	/// Drops a drag of the list that the player no longer has (its touch went elsewhere).
	/// </summary>
	public void NullDragTest()
	{
		if (m_Dragged != null && !Player.Instance.IsDragging)
		{
			m_Dragged = null;
			m_List.Invalidate();
		}
	}

	public void DestroyButtons()
	{
		foreach (InventoryButton button in m_Buttons)
		{
			if (button.material != null)
			{
				Object.Destroy(button.material);
			}

			button.Destroy();
		}

		m_Buttons.Clear();
		m_Dragged = null;

		if (m_List != null)
		{
			m_List.Invalidate();
		}
	}

	private void CreateButtons()
	{
		DestroyButtons();

		if (m_Model == null || m_Model.PartGroups == null)
		{
			return;
		}

		Bag bag = m_Model.hasBox ? m_Model.Box.currentBag : null;

		foreach (Group group in m_Model.PartGroups)
		{
			if (group.empty || (m_Model.hasBox && group.basePart.Bag != bag))
			{
				continue;
			}

			MultiPart multiPart = FindMultiPart(group);
			InventoryButton button = multiPart == null ? null : m_Buttons.Find(it => FindMultiPart(it.defaultGroup) == multiPart);

			if (button != null)
			{
				button.AddItem(group);
				continue;
			}

			button = new InventoryButton(group, m_IconSize, true, false);
			button.renderItem = true;
			m_Buttons.Add(button);
		}

		foreach (InventoryButton button in m_Buttons)
		{
			button.SortItems();
		}

		m_List.Invalidate();
	}

	/// <summary>
	/// The MultiPart whose equal parts the group's single part is one of, or null.
	/// </summary>
	private MultiPart FindMultiPart(Group group)
	{
		if (group == null || !group.single || m_Model.MultiParts == null)
		{
			return null;
		}

		return m_Model.MultiParts.Find(multiPart => multiPart.parts.Contains(group.basePart));
	}

	private void SetModel(Model model)
	{
		if (m_Model != null)
		{
			m_Model.WorkGroupChanged -= OnWorkGroupChanged;
		}

		DestroyButtons();

		m_Model = model;

		if (m_Model != null)
		{
			m_Model.WorkGroupChanged += OnWorkGroupChanged;
		}
	}

	/// <summary>
	/// The manual's open page asks for other parts (or the tutorial's step lets other drags through): the buttons
	/// check again which of their parts can be dragged.
	/// </summary>
	private void OnRequiredParts(List<Part> parts, List<MultiPart> multiParts)
	{
		m_List.Invalidate();
	}

	private void OnAdvanceTutorial(Tutorial.E_Progress progress, bool stepCompleted, bool advanceImmediately)
	{
		// Checked again on the list's next update, once the tutorial has done advancing: a step that the buttons'
		// check completes (SlideInventory) would be dropped while it still advances.
		m_List.DataProvider = this;
	}

	private void OnModelPreChange(Model oldModel, Model newModel)
	{
		SetModel(null);
	}

	private void OnModelPostChange(Model newModel)
	{
		SetModel(newModel);
	}

	/// <summary>
	/// A group that joined the model leaves its button; a button left empty leaves the list. Anything else
	/// (a new bag, a clean-up, a load) makes the list anew.
	/// </summary>
	private void OnWorkGroupChanged(Group workGroup, Group addedGroup, E_ChangeWG_Reason reason)
	{
		InventoryButton button = addedGroup != null ? m_Buttons.Find(it => it.groups.Contains(addedGroup)) : null;

		if (button == null)
		{
			if (m_List.IsVisible)
			{
				CreateButtons();
			}

			return;
		}

		button.RemoveItem(addedGroup);
		button.invalidate = true;

		if (button.multiCount == 0)
		{
			if (button.material != null)
			{
				Object.Destroy(button.material);
			}

			button.Destroy();
			m_Buttons.Remove(button);
		}

		m_List.Invalidate();
	}

	/// <summary>
	/// The first move of a button dragged out of the list picks its part up; the next ones move it.
	/// </summary>
	private void OnItemDragging(GuiCoreList list, GuiBehaviour renderer, int index)
	{
		Vector2 position = ((TouchEvent)GuiEvent.Current.InputEvent).Position;
		DragGroup drag = Player.Instance.BlackBoard.DragGroup;

		if (m_Dragged == null)
		{
			GuiInventoryRenderer inventoryRenderer = renderer as GuiInventoryRenderer;

			if (inventoryRenderer == null || index < 0 || index >= m_Buttons.Count ||
				!drag.BeginDrag(m_Buttons[index].defaultGroup, position))
			{
				return;
			}

			m_Dragged = inventoryRenderer;
			m_List.Invalidate();
			return;
		}

		drag.UpdateDrag(position);
	}

	/// <summary>
	/// Letting the button go drops the part: it stays where it snapped, or anywhere while the model is
	/// still empty.
	/// </summary>
	private void OnItemDragged(GuiCoreList list, GuiBehaviour renderer, int index)
	{
		if (m_Dragged == null)
		{
			return;
		}

		m_Dragged = null;

		if (Player.Instance.IsDragging)
		{
			Player.Instance.BlackBoard.DragGroup.EndDrag(m_Model.WorkGroup.empty);
		}

		m_List.Invalidate();
	}
}
