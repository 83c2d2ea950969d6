/*
 * Renders one inventory slot in a draggable GUI list. Assigning Data gives the slot's image a
 * per-item copy of its material, textured with the item, then recomputes the count text,
 * visibility, fade and draggability. UpdateItem checks whether any of the item's first multiCount
 * groups can be placed, cancels work-group parts while a relevant bag is unassembled, and reports
 * the result through the static CanBePlaced event before applying tutorial locks. Data should be
 * set only after OnInitialize has looked up the image and count children, because UpdateItem
 * writes to them. Each update scales a pressed, draggable slot up slightly.
 */
using System;
using UnityEngine;

public class GuiInventoryRenderer : GuiListDraggableItemRenderer
{
    private const string IMAGE = "/Item/Image";
    private const string COUNT = "/Item/Count/Value";
    private const string DISABLED = "Disabled";

    public static event Action<bool, GuiInventoryRenderer> CanBePlaced;

    /// <summary>
    /// Shared counter appended to every cloned material's name, so each clone gets a distinct
    /// suffix.
    /// </summary>
    private static int m_MaterialNameSuffix = 0;

	private InventoryButton		m_Data;
    private GuiImage            m_Image;
    private GuiText             m_Count;
    private Material            m_OriginalMtl;

    private Model model { get { return Game.Instance.Model; } }

    public bool                 IsDragged               { get; set; }

    public InventoryButton      Data
    {
        get { return m_Data; }
        set
        {
            m_Data = value;
            OnData();
        }
    }
    
    private void UpdateItem(bool isDragged)
    {
        m_Data.invalidate = false;

        // While dragged, or when the item is not rendered, one unit counts as taken out of the
        // slot: a multiCount of 3 shows "2".
        int count = !isDragged && m_Data.renderItem ? m_Data.multiCount : m_Data.multiCount - 1;
        m_Count.Text = count.ToString();

        if (!isDragged && m_Data.renderItem)
        {
            if (m_Data.multiCount > 0 && !m_Data.isSingle)
            {
                m_Count.IsVisible = true;
            }
            else
            {
                m_Count.IsVisible = false;
            }

			m_Image.IsVisible = true;
        }
        else if (m_Data.isSingle || m_Data.multiCount <= 1)
        {
            m_Image.IsVisible = false;
            m_Count.IsVisible = false;
        }
        else
        {
            m_Image.IsVisible = true;
        }

        bool hasPartToPlace = false;
        if (m_Data.defaultGroup != null)
        {
            // Only the first multiCount entries of groups are checked, so groups must hold at
            // least that many.
            for (int i = 0; i < m_Data.multiCount; i++)
            {
                if (m_Data.groups[i].CanBePlaced(false))
                {
                    hasPartToPlace = true;
                    break;
                }
            }

            // Work-group parts count as unplaceable while their own bag, or the box's current bag,
            // is unassembled.
            if (hasPartToPlace && model.hasBox && m_Data.defaultGroup.isWorkGroup)
            {
                if (!m_Data.defaultGroup.basePart.Bag.assembled ||
                    (model.Box.currentBag != null && !model.Box.currentBag.assembled))
                {
                    hasPartToPlace = false;
                }
            }
        }

        // Subscribers get the placeable result before tutorial blocking is applied.
        if (CanBePlaced != null) CanBePlaced(hasPartToPlace, this);

        bool blockedByTutorial = false;
        if (!SingletonMonoBehaviourPersistent<Tutorial>.Instance.finished) 
        {
            if (SingletonMonoBehaviourPersistent<Tutorial>.Instance.progress <= Tutorial.E_Progress.ShowWristWatch) // start of game
                blockedByTutorial = true;
            if (SingletonMonoBehaviourPersistent<Tutorial>.Instance.progress >= Tutorial.E_Progress.ShowBisturi && 
                        SingletonMonoBehaviourPersistent<Tutorial>.Instance.progress < Tutorial.E_Progress.WaitForLowerSkinRemove)
                blockedByTutorial = true;
        }


        
        // A placeable, unlocked slot is fully opaque, or half opaque while dragged. Otherwise it
        // is dimmed to 0.2 and cannot be dragged.
        if (hasPartToPlace && !blockedByTutorial)
        {
            m_Image.FadeAlpha = !isDragged ? 1f : 0.5f;
            m_Count.FadeAlpha = 1f;
            IsDraggable = true;
        }
        else
        {
            m_Image.FadeAlpha = 0.2f;
            m_Count.FadeAlpha = 0.2f;
            IsDraggable = false;
        }

        RefreshPressedState();
    }

	protected override void OnClearData()
	{
		Data = null;
	}

	// Use this for initialization
	protected override void OnInitialize ()
	{
	    base.OnInitialize();

	    m_Image = this.GetChild< GuiImage >( IMAGE, false );
	    m_Count = this.GetChild< GuiText >( COUNT, false );

	    // Kept as the template that OnData clones for each item. It is null when there is no image
	    // child.
	    m_OriginalMtl = (!m_Image ? null : m_Image.Material );
	}

    protected override void OnUpdate()
    {
        base.OnUpdate();
        RefreshPressedState();
    }

    private void OnData()
    {
        if ( m_Data != null )
        {
            if ( m_OriginalMtl ) 
			{
				// The clone is stored on the data and reused when the same data is assigned again,
				// so each item creates one material.
				if( m_Data.material == null )
				{
					m_Data.material = new Material( m_OriginalMtl );
					m_Data.material.name += "_" + m_MaterialNameSuffix++;
					
					m_Data.material.SetTexture( "_MainTex", m_Data.texture );
				}
				
				m_Image.Material = m_Data.material;
			}

            UpdateItem(IsDragged);
        }
    }

    private void RefreshPressedState()
    {
        if (m_Image == null) return; 
        // Pressed feedback enlarges the image by 10%, and only when dragging is allowed.
        if (IsDraggable && IsPressed)
        {
            m_Image.GuiTransform.LocalScale = new Vector2(1.1f, 1.1f);
        }
        else
        {
            m_Image.GuiTransform.LocalScale = Vector2.one;
        }
    }
}
