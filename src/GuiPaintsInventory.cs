/*
 * Keeps the paint palette shown in a scrolling list and applies the chosen paint to parts of the
 * current model, by tap, by drag-and-drop with an airbrush cursor, or to the whole model at once.
 * A master item list built from the paint manager feeds a filtered list that the scroller reads
 * through the data-provider interface. Paints in use on the model are tracked as extra items
 * flagged with a use mask and listed under the "Recent" category. Each change to a part goes
 * through PaintPart, which records the previous paint in a small undo stack before applying the
 * new one. OnInitialize must run before the other members, since it finds the scroller and creates
 * the undo manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuiPaintsInventory : MonoBehaviour, IGuiListDataProvider
{
    private const string AIRBRUSH_PAINT = "/Image";
    private const string AIRBRUSH_CROSS = "/Crosshair";
    private const string AIRBRUSH_BODY = "/Body";
    private const string DEFAULT_COLOR = "BaseWhite";
    /// <summary>
    /// Value for "no selection" and "no drag". List.IndexOf also returns it for a missing item, so
    /// passing that result to the scroller clears the selection.
    /// </summary>
    private const int invalidIndex = -1;
	

    private GuiScrollingList m_Scroller;

    /// <summary>
    /// Static, so every instance of this component shares one master list. It holds catalog items
    /// plus the used-paint copies that AddUsedPaint inserts.
    /// </summary>
    private static List<ItemPaint> m_Items = new List<ItemPaint>();
    private Category m_FilterCategory;
    private ItemPaint m_DefaultPaint;

    public GuiImage m_AirBrushIcon;
	
    private GuiImage m_AirBrushPaint;
    private GuiImage m_AirBrushCross;
    private GuiImage m_AirBrushBody;


    /// <summary>
    /// Index of the list button a drag started from, or invalidIndex when no drag is in progress;
    /// isDragging reads it.
    /// </summary>
    private int m_DraggedButtonIndex = -1;
    private Vector2 m_CurrentDragPosition = Vector2.zero;

    /// <summary>
    /// The items the scroller actually shows. It is rebuilt by FilterCategory from m_Items, and
    /// renderer indices refer to it.
    /// </summary>
    List<ItemPaint> m_FilteredItems = new List<ItemPaint>();
    /// <summary>
    /// Last paint picked in each category, so that returning to a category restores that pick
    /// rather than its first item.
    /// </summary>
    Dictionary<Category, ItemPaint> m_CategorySelection = new Dictionary<Category, ItemPaint>();

    /// <summary>
    /// Which kind of use (paint, sticker) this inventory tracks. It decides which model events are
    /// hooked and which items count as used.
    /// </summary>
    public ItemPaint.UseMask UseMask = ItemPaint.UseMask.Paint;
    public bool AllowUnselectItem = true;

    public Action UsedPaintCountChanged;

    #region IGuiListDataProvider implementation
    /// <summary>
    /// Receives indices into m_FilteredItems, not m_Items. Renderers of other types are ignored.
    /// </summary>
    void IGuiListDataProvider.UpdateRenderer(int index, GuiBehaviour renderer)
    {
        GuiPaintsRenderer itemRenderer = renderer as GuiPaintsRenderer;
        if(itemRenderer == null) return;

        var paint = m_FilteredItems[index];
        itemRenderer.Category = m_FilterCategory;
        itemRenderer.Data = paint;
    }

    int IGuiListDataProvider.ItemsCount { get { return m_FilteredItems.Count; } }
    #endregion

    /// <summary>
    /// Null while no Game instance exists, so callers that dereference it need a live game.
    /// </summary>
    Model model { get { return (Game.Instance == null) ? null : Game.Instance.Model; } }
    private float btnWidth 
    {
        get
        {
            return m_Scroller.GuiTransform.Position.width;
        }
    }
	
    /// <summary>
    /// Buttons are square: the height reuses the scroller's width.
    /// </summary>
    private float btnHeight
    {
        get
        {
            return btnWidth;
        }
    }

    [Serializable]
    public class SoundInfo
    {
        public AudioClip DragStart;
        public AudioClip DragCancel;
        public AudioClip DragPaint;
    }

    public SoundInfo SoundSetup = new SoundInfo();

    public AudioClip SoundDragStart { get { return SoundSetup.DragStart; } }
    public AudioClip SoundDragCancel { get { return SoundSetup.DragCancel; } }
    public AudioClip SoundDragPaint { get { return SoundSetup.DragPaint; } }

    public GuiTransform GuiTransform
    {
        get
        {
            return m_Scroller.GuiTransform;
        }
    }

    public bool isDragging
    {
        get
        {
            return m_DraggedButtonIndex != invalidIndex;
        }
    }
    public Category filterCategory
    {
      get { return m_FilterCategory; }
    }

    public bool isAnyPaintUsed
    {
       // True when any item's mask contains every flag of this inventory's UseMask.
       get { return m_Items.Exists(item => item.useMask.HasFlag(UseMask)); }
    }

    public PaintUndoManager paintUndoManager { get; private set; }

    void OnDestroy()
    {
    }

    public void OnInitialize()
    {
        // Sets up the scroller and airbrush parts, builds the items, hooks the model-change event
        // and creates the undo manager. The undo action replays a record through
        // PaintOrUnpaintPart, treating a null paint as Thinner, so undoing back to "no paint"
        // resets the material.
        if(m_Scroller == null)
            m_Scroller = GetComponent<GuiScrollingList>();

        m_Scroller.DataProvider       = this;
        m_Scroller.ItemChanged += OnColorsChanged;
        m_Scroller.ItemPressed        +=  OnColorsPressed;
        m_Scroller.ItemDragging       +=  OnColorsDragging;
        m_Scroller.ItemDragged        +=  OnColorsDragged;
        m_Scroller.Selection = invalidIndex;

        if(m_AirBrushIcon != null)
        {
          m_AirBrushPaint = m_AirBrushIcon.GetChild<GuiImage>(AIRBRUSH_PAINT, false);
          m_AirBrushCross = m_AirBrushIcon.GetChild<GuiImage>(AIRBRUSH_CROSS, false);
          m_AirBrushBody = m_AirBrushIcon.GetChild<GuiImage>(AIRBRUSH_BODY, false);
          // The body and paint layers of the airbrush start hidden; BeginDrag only tints the paint
          // layer.
          m_AirBrushBody.IsVisible = false;
          m_AirBrushPaint.IsVisible = false;
        }

        CreateItems();

        if(Game.Instance != null)
            Game.Instance.ModelPreChange += OnModelPreChange;

        paintUndoManager = new PaintUndoManager((u, sound) => PaintOrUnpaintPart(u.part, u.subPart, u.materialIndex, u.paint, u.paint == null, sound));
    }

    public void OnDeinitialize()
    {
        // Mirrors OnInitialize. The final OnModelPreChange(model, null) unhooks the current
        // model's events without subscribing a new one.
        m_Scroller.DataProvider       = null;
        m_Scroller.ItemChanged -= OnColorsChanged;
        m_Scroller.ItemPressed        -=  OnColorsPressed;
        m_Scroller.ItemDragging       -=  OnColorsDragging;
        m_Scroller.ItemDragged        -=  OnColorsDragged;

        DestroyItems();

        if(Game.Instance != null)
            Game.Instance.ModelPreChange -= OnModelPreChange;

        OnModelPreChange(model, null);
    }

    public void SelectDefaultColor()
    {
      if(m_FilteredItems.Count > 0)
      {
        SetSelectedPaint(m_FilteredItems[0], true);
      }
    }

    /// <summary>
    /// Looks up the "BaseWhite" item lazily on first call and returns its category, or null when no
    /// such item exists.
    /// </summary>
    public Category GetDefaultColorCategory()
    {
        if(m_DefaultPaint == null)
        {
            LoadDefaultPaint();
        }

        if(m_DefaultPaint != null)
        {
          return m_DefaultPaint.paint.category;
        }
        else return null;
    }

    private void LoadDefaultPaint()
    {
        for(int i = 0; i < m_Items.Count; i++)
        {
            if(m_Items[i].name == DEFAULT_COLOR)
            {
                m_DefaultPaint = m_Items[i];
                break;
            }
        }
    }

    /// <summary>
    /// Moves the event subscriptions from the old model to the new one. Paint and sticker events
    /// are only hooked when UseMask contains the matching flag. Only a switch between two real
    /// models clears undo history and the used-paint items, because those refer to the old model's
    /// parts.
    /// </summary>
    void OnModelPreChange(Model oldModel, Model newModel)
    {
        if(oldModel != null)
        {
            oldModel.PaintPart -= OnPaintPart;
            oldModel.ApplySticker -= OnApplySticker;
            oldModel.DeleteSticker -= OnDeleteSticker;

            oldModel.PartTapped -= OnPartTapped;
        }

        if(newModel != null)
        {
            if(UseMask.HasFlag(ItemPaint.UseMask.Paint))
                newModel.PaintPart += OnPaintPart;

            if(UseMask.HasFlag(ItemPaint.UseMask.Sticker))
            {
                newModel.ApplySticker += OnApplySticker;
                newModel.DeleteSticker += OnDeleteSticker;
            }

            newModel.PartTapped += OnPartTapped;
        }

        if(oldModel != null && newModel != null)
        {
            paintUndoManager.Reset();
            DiscardUsedPaints();
            FilterCategory(m_FilterCategory);
        }
    }

    void OnColorsChanged(GuiWidget widget, int prevValue, int currValue)
    {
        // An index outside the filtered list maps to a null item, which deselects.
        var item = (currValue < 0 || currValue >= m_FilteredItems.Count) ? null : m_FilteredItems[currValue];
        SetSelectedPaint(item, true);
    }

    /// <summary>
    /// Tapping the button that is already selected clears the selection, when AllowUnselectItem
    /// permits.
    /// </summary>
    void OnColorsPressed(GuiCoreList list, GuiBehaviour renderer, int index)
    {
        if(!AllowUnselectItem) return;

        var itemRenderer = renderer as GuiPaintsRenderer;
        if (!itemRenderer.IsSelected) return;

        SetSelectedPaint(null, true);
    }

    /// <summary>
    /// The first drag event starts the drag; later ones move the airbrush and highlight the part
    /// under it. The position is stored because the drag-end handler reads it instead of its own
    /// event.
    /// </summary>
    void OnColorsDragging(GuiCoreList list, GuiBehaviour renderer, int index)
    {
        var touchEvent = (TouchEvent)GuiEvent.Current.InputEvent;
        m_CurrentDragPosition = touchEvent.Position;
        if(!isDragging)
        {
          BeginDrag(m_CurrentDragPosition , index); 
        }
        else
        {
          UpdateDrag(m_CurrentDragPosition, false);
        }
    }

    /// <summary>
    /// The drop paints the part under the last stored position, then ends the drag.
    /// </summary>
    void OnColorsDragged(GuiCoreList list, GuiBehaviour renderer, int index)
    {
        UpdateDrag(m_CurrentDragPosition, true);
        EndDrag();
    }

    /// <summary>
    /// Tapping a part paints it with the selected paint only while the list is visible, something
    /// is selected and the game is in paint-shop mode.
    /// </summary>
    void OnPartTapped(Part part, SubPart subPart, int materialIndex)
    {
        if(!m_Scroller.IsVisible || m_Scroller.Selection == invalidIndex || Game.Instance == null || Game.Instance.mode != Game.E_Mode.PaintShop) return;

        PaintPart(part, subPart, materialIndex, PaintShop.Instance.selectedPaint.paint, playSound: true);
    }


    /// <summary>
    /// Does nothing if visibility is unchanged. If the paint manager's count differs from
    /// m_Items.Count on showing, the items are rebuilt first. Hiding clears the selection.
    /// </summary>
    public void Show(bool show)
    {
        if (m_Scroller.IsVisible == show) return;

        m_Scroller.IsVisible = show;

        if(show && PaintShop.Instance.paintManager.paints.Count != m_Items.Count)
        {
            CreateItems();
        }

        if(show)
        {
            SelectLastSelectedPaint(m_FilterCategory);
        }
        else
        {
            m_Scroller.Selection = invalidIndex;
        }
    }
		


    #region Paint manipulation
    //-------------------------
    public void SetSelectedPaint( Paint paint )
    {
      // Selects by Paint within the filtered list only; a paint not in the current filter is
      // ignored. PaintChanged fires only when the shop's selection actually changes, but the
      // per-category memory is updated regardless.
      ItemPaint paintItem = m_FilteredItems.Find(obj => obj.paint == paint);
      if(paintItem == null) return;

      m_Scroller.Selection = m_FilteredItems.IndexOf(paintItem);

      if(PaintShop.Instance.selectedPaint != paintItem)
      {
          PaintShop.Instance.selectedPaint = paintItem;
          if(Game.Instance.PaintChanged != null)
              Game.Instance.PaintChanged(paint);
      }
      m_CategorySelection[m_FilterCategory] = paintItem;
    }
    public void SetSelectedPaint( ItemPaint item, bool saveSelection = true )
    {
        // Returns early when the item is already selected, so no PaintChanged is raised twice. A
        // null item gives IndexOf == -1, clearing the scroller selection, and PaintChanged
        // receives null.
        if(PaintShop.Instance.selectedPaint == item)
            return;

        m_Scroller.Selection = m_FilteredItems.IndexOf(item);
        PaintShop.Instance.selectedPaint = item;
        if(Game.Instance.PaintChanged != null)
        {
            Game.Instance.PaintChanged(item == null ? null : item.paint);
        }

        if(item != null)
        {
            // saveSelection is false when restoring a selection, so the fallback first item does
            // not overwrite the remembered pick.
            if(saveSelection && m_FilterCategory != null)
            {
              m_CategorySelection[m_FilterCategory] = item;
            }
        }
    }
    #endregion //Paint manipulation

    #region DragHandlers
    /// <summary>
    /// Selects the dragged item, tints the airbrush with its colour, announces the drag and plays
    /// the start sound.
    /// </summary>
    void BeginDrag(Vector3 screenPos, int index)
    {
        m_DraggedButtonIndex = index;

        SetSelectedPaint(index < 0 || index >= m_FilteredItems.Count ? null : m_FilteredItems[index], true);
        if (m_AirBrushPaint != null)
        {
          m_AirBrushPaint.Color = m_FilteredItems[index].color;
        }

        if (Game.Instance.PaintDragBegins != null)
            Game.Instance.PaintDragBegins(PaintShop.Instance.selectedPaint.paint);

		    Player.Instance.PlaySound(SoundDragStart);
    }

    /// <summary>
    /// Moves the airbrush and finds the part closest to its crosshair. While the finger moves, that
    /// material is highlighted with a preview. On drop it is painted instead.
    /// </summary>
    void UpdateDrag(Vector2 screenPos, bool paintPartNow)
    {
        if (!isDragging) return;

        Vector3 toAirBrush;
        UpdateAirBrush(!paintPartNow, screenPos, out toAirBrush);

        int materialIndex;
        SubPart subPart;
        var part = Game.Instance.ModelPartSelector.GetClosestPart(toAirBrush, out subPart, out materialIndex);

        if (!paintPartNow)
        {
            if (part != null)
            {
                var material = TelrotroUtils.GetMaterial(part, subPart, materialIndex);
                // Thinner previews the part's original material, and only if the part has a paint
                // record; an unpainted part gets no highlight.
                if(PaintShop.Instance.selectedPaint.paint.name == "Thinner")
                {
                    var item = part.GetPaintRecord(subPart, materialIndex);
                    if(item != null)
                        Game.Instance.ModelPartSelector.ShineOnMaterial(material, item.originalMaterial);
                }
                else 
                {
                    Game.Instance.ModelPartSelector.ShineOnMaterial(material, PaintShop.Instance.selectedPaint.paint.material);
                }
            }
        }
        else
        {
            if (part != null)
            {
                Game.Instance.ModelPartSelector.StopAllEffects();
                PaintPart(part, subPart, materialIndex, PaintShop.Instance.selectedPaint.paint, playSound: true );
            }
        }
    }


    void EndDrag()
    {
        // The drag index is cleared first, so isDragging is already false when PaintDragEnds
        // handlers run.
        m_DraggedButtonIndex = invalidIndex;

        if (Game.Instance != null && Game.Instance.PaintDragEnds != null && PaintShop.Instance != null)
        {
            var paintItem = PaintShop.Instance.selectedPaint;
            Game.Instance.PaintDragEnds(paintItem.paint);
        }
    }
    #endregion //DragHandlers

    #region Filtering and selecting items
    //-------------------
    public bool ScrollToCategory( Category category )
    {
      // Selects and scrolls to the first filtered item of the category, or to item 0 for "Recent"
      // when that item is used by this inventory. Returns false when there is nothing to scroll
      // to.
      if(PaintShop.Instance == null) return false;

      int elementToScroll = -1;

      if(category.Id != "Recent")
      {
        // The index comes from m_FilteredItems, the list the scroller shows.
        elementToScroll = m_FilteredItems.FindIndex(p=>p.paint.category == category);
      }
      else if(m_FilteredItems.Count > 0 && m_FilteredItems[0].useMask.HasFlag(UseMask))
      {
          elementToScroll = 0;
      }

      if(elementToScroll < 0) return false;

      m_Scroller.Selection = elementToScroll;
      m_Scroller.Invalidate();
      return true;
    }

    /// <summary>
    /// Rebuilds m_FilteredItems for the category and returns whether it is non-empty. "Recent"
    /// shows used items; any other category shows its unused catalog items.
    /// </summary>
    public bool FilterCategory( Category category )
    {
      if(PaintShop.Instance == null) return false;

      if(m_FilteredItems == null)
        m_FilteredItems = new List<ItemPaint>(m_Items.Count);
      else
        m_FilteredItems.Clear();

      var defaultPaint = m_Items.Find(ip => ip.paint.name.Equals(DEFAULT_COLOR));
      // Sticker inventories always put the default paint first; the loop below skips it so it
      // appears only once.
      if (UseMask.HasFlag(ItemPaint.UseMask.Sticker))
          m_FilteredItems.Add(defaultPaint);

      for (int i = 0; i < m_Items.Count; i++)
      {
          // && binds tighter than ||, so this reads: (Recent and the item is used) or (the item's
          // own category and unused). Example: with used items A and B and UseMask Sticker,
          // filtering "Recent" gives [BaseWhite, A, B].
          if (category != null && category.Id == "Recent" && m_Items[i].useMask.HasAny() ||
              category == m_Items[i].paint.category && !m_Items[i].useMask.HasAny())
          {
              if (!UseMask.HasFlag(ItemPaint.UseMask.Sticker) || !m_Items[i].Equals(defaultPaint))
              m_FilteredItems.Add(m_Items[i]);
          }
      }

      // On a real category change the remembered pick is restored. If either the old or the new
      // category is null, the selection is cleared. SelectLastSelectedPaint runs before
      // m_FilterCategory is updated.
      if(m_FilterCategory != category)
      {
        if(m_FilterCategory != null && category != null)
        {
          SelectLastSelectedPaint(category);
        }
        else
        {
          m_Scroller.Selection = invalidIndex;
        }
        m_FilterCategory = category;
      }
      else if (category != null && category.Id == "Recent" && m_Scroller.Selection != invalidIndex)
      {
          // Refiltering "Recent" can shrink it. Example: selection 2 with only 2 items left
          // becomes 1. Otherwise the selection is moved to wherever the selected paint now sits,
          // or -1 if it is gone.
          if(m_Scroller.Selection >= m_FilteredItems.Count)
          {
              m_Scroller.Selection = m_FilteredItems.Count - 1;
          }
          else if(PaintShop.Instance.selectedPaint != null)
          {
              m_Scroller.Selection = m_FilteredItems.IndexOf(PaintShop.Instance.selectedPaint);
          }
      }

      m_Scroller.Invalidate();
      return m_FilteredItems.Count > 0;
    }

    #endregion //Filtering and selecting items

    /// <summary>
    /// Wraps each paint manager paint in an ItemPaint. A separator is drawn above an item whose
    /// category differs from the item at the previous index of m_Items.
    /// </summary>
    void CreateItems()
    {
        if (PaintShop.Instance == null) return;
        if (m_Items == null) m_Items = new List<ItemPaint>();

        for (int i = 0; i < PaintShop.Instance.paintManager.paints.Count; i++)
        {
            var itemPaint = new ItemPaint(PaintShop.Instance.paintManager.paints[i]);
            m_Items.AddUnique(itemPaint);
            itemPaint.showSeparator = i > 0 && m_Items[i - 1].paint.category != itemPaint.paint.category;
        }
    }
        
    /// <summary>
    /// Destroys and clears every item, empties the filtered view, ends any drag and redraws the
    /// list.
    /// </summary>
    private void DestroyItems()
    {
      if(m_Items != null &&  m_Items.Count > 0)
      {
        for (int i = 0; i < m_Items.Count; i++)
        {
            m_Items[i].Destroy();
        }
        m_Items.Clear();
      }

      m_FilteredItems.Clear();

      if(m_DefaultPaint != null)
      {
        m_DefaultPaint.Destroy();
      }
      m_DraggedButtonIndex = invalidIndex;
      m_Scroller.Invalidate();
    }

    #region AirbrushPaint
    //-------------------
    void UpdateAirBrush(bool show, Vector2 screenPos, out Vector3 crossPos)
    {
      // Without an airbrush icon the probe point is the screen origin.
      if(m_AirBrushIcon == null)
      {
        crossPos = Vector3.zero;
        return;
      }
      if(!m_AirBrushIcon.IsVisible) m_AirBrushIcon.IsVisible = true;

      // The icon is centred on the finger, and the crosshair's centre is then converted back to
      // screen space. That point, not the finger itself, is what UpdateDrag probes for a part.
      var xy = m_AirBrushIcon.GuiTransform.Canvas.ScreenToCanvasPoint(screenPos);
      
      m_AirBrushIcon.GuiTransform.MoveCenterTo(xy.x, xy.y);
      var pos = m_AirBrushCross.GuiTransform.Position.center;

      crossPos = (m_AirBrushCross.GuiTransform.Canvas.CanvasToScreenPoint(pos));

      // When hidden, the icon is parked off-canvas at (-100, -100) after the crosshair position
      // has been read.
      if(!show)
        m_AirBrushIcon.GuiTransform.MoveCenterTo(-100,-100);
    }
    #endregion

    #region Paint undo-redo logic
    /// <summary>
    /// Keeps up to MAX_UNDO_STEPS undo steps. Each step is a list of records so that a whole-model
    /// paint undoes in one step. A record holds a slot's previous paint, null meaning it was
    /// unpainted.
    /// </summary>
    public sealed class PaintUndoManager
    {
        public sealed class PaintUndoRecord
        {
            public Part part;
            public SubPart subPart;
            public int materialIndex;
            public Paint paint;
            public PaintUndoRecord(Part part, SubPart subPart, int materialIndex, Paint paint)
            {
                this.part = part;
                this.subPart = subPart;
                this.materialIndex = materialIndex;
                this.paint = paint;
            }
        }
        const int MAX_UNDO_STEPS = 3;

        Action<PaintUndoRecord, bool> m_PaintAction; // Use 'sound' to determine whether to make a sound or not
        LimitedSizeStack<FastList<PaintUndoRecord>> m_PaintUndo = new LimitedSizeStack<FastList<PaintUndoRecord>>(MAX_UNDO_STEPS);
        FastList<PaintUndoRecord> m_PaintAllList;
        public Action UndoPaintCountChanged;

        public PaintUndoManager(Action<PaintUndoRecord, bool> paintAction)
        {
            m_PaintAction = paintAction;
        }

        public bool isUndoAvailable { get { return m_PaintUndo.Count > 0; } }

        public void AddRecord(Part part, SubPart subPart, int materialIndex, Paint paint)
        {
            var record = new PaintUndoRecord(part, subPart, materialIndex, paint);

            // Outside a paint-all group each record is its own step. The count is compared around
            // the push, and a push that leaves the count unchanged raises no notification.
            if(m_PaintAllList == null)
            {
                var prevCount = m_PaintUndo.Count;
                m_PaintUndo.Push(new FastList<PaintUndoRecord>() { record } );
                if(m_PaintUndo.Count != prevCount)
                {
                    OnUndoPaintCountChanged();
                }
            }
            else
            {
                m_PaintAllList.Add(record);
            }
        }

        /// <summary>
        /// Starts grouping: records go into one list until NotifyPaintAllEnd pushes it as a single
        /// step.
        /// </summary>
        public void NotifyPaintAllBegin()
        {
            m_PaintAllList = new FastList<PaintUndoRecord>();
        }

        public void NotifyPaintAllEnd()
        {
            // An empty group (nothing actually changed) adds no undo step.
            if(m_PaintAllList != null && m_PaintAllList.Count > 0)
            {
                var prevCount = m_PaintUndo.Count;
                m_PaintUndo.Push(m_PaintAllList);
                if(m_PaintUndo.Count != prevCount)
                {
                    OnUndoPaintCountChanged();
                }
            }
            m_PaintAllList = null;
        }

        /// <summary>
        /// Replays every record of the latest step through the paint action. Only the first record
        /// plays a sound, so a grouped undo sounds once. The action bypasses PaintPart, so undoing
        /// adds no new record.
        /// </summary>
        public void UndoPaint()
        {
            if(m_PaintUndo.Count == 0) return;

            var recordList = m_PaintUndo.Pop();
            for(int i = 0; i < recordList.Count; ++i)
            {
                if(m_PaintAction != null)
                    m_PaintAction(recordList[i], i == 0);
            }
            OnUndoPaintCountChanged();
        }

        public void Reset()
        {
            // Remembers whether anything was stored, so clearing an empty stack raises no
            // notification.
            var prevCount = m_PaintUndo.Count > 0;
            m_PaintUndo.Clear();
            if(prevCount)
            {
                OnUndoPaintCountChanged();
            }
        }

        void OnUndoPaintCountChanged()
        {
            if(UndoPaintCountChanged != null)
                UndoPaintCountChanged();
        }
    }
    #endregion //Paint undo-redo logic

    #region Paint logic
    public void UnpaintModel()
    {
        // Unpainting is painting every slot with the paint named "Thinner".
        PaintWholeModel(PaintShop.Instance.paintManager.paints.Find(p=>p.name == "Thinner"));
        Player.Instance.PlaySound(SoundDragPaint);
    }

    public void PaintWholeModelCurrentColor()
    {
        var paint = PaintShop.Instance.selectedPaint.paint;
        PaintWholeModel(paint);
        Player.Instance.PlaySound(SoundDragPaint);
    }

    /// <summary>
    /// Visits each part's subparts, then the part's own paintable materials. The per-material sound
    /// is suppressed and the caller plays one sound. All changes form one undo step.
    /// </summary>
    private void PaintWholeModel(Paint paint)
    {
        paintUndoManager.NotifyPaintAllBegin();
        var materialIndices = new List<int>();
        var parts = model.WorkGroup.parts;
        for(int i = 0; i < parts.Count; ++i)
        {
            for(int k = 0; k < parts[i].SubParts.Count; ++k)
            {
                materialIndices.Clear();
                parts[i].SubParts[k].GetPaintableMaterials(materialIndices);
                for(int m = 0; m < materialIndices.Count; ++m)
                {
                    PaintPart(parts[i], parts[i].SubParts[k], materialIndices[m], paint, false);
                }
            }

            materialIndices.Clear();
            parts[i].GetPaintableMaterials(materialIndices);
            for(int m = 0; m < materialIndices.Count; ++m)
            {
                PaintPart(parts[i], null, materialIndices[m], paint, false);
            }
        }
        paintUndoManager.NotifyPaintAllEnd();
    }

    /// <summary>
    /// Restores the remembered item for the category if it is still in the filtered list, else
    /// selects the first item. An empty list or null category clears the selection.
    /// </summary>
    void SelectLastSelectedPaint(Category category)
    {
      if(m_FilteredItems.Count > 0 && category != null)
      {
        ItemPaint paintItem = null;
        m_CategorySelection.TryGetValue(category, out paintItem);
        if(paintItem != null && m_FilteredItems.Contains(paintItem))
        {
          SetSelectedPaint(paintItem, false);
        }
        else
        {
            SetSelectedPaint(m_FilteredItems[0], false);
        }
      }
      else
      {
        m_Scroller.Selection = invalidIndex;
      }
    }

    /// <summary>
    /// Skips the slot when it already holds this paint, so repeated taps add no undo entries.
    /// Otherwise the previous paint is recorded first, so undo can restore it.
    /// </summary>
    private void PaintPart(Part part, SubPart subPart, int materialIndex, Paint paint, bool playSound = true)
    {
        var isThinnerPaint = paint.name == "Thinner";
        var paintRecord = part.GetPaintRecord(subPart, materialIndex);

        if (PaintRecordEquals(paintRecord, subPart, materialIndex, paint, isThinnerPaint)) return;

        paintUndoManager.AddRecord(part, subPart, materialIndex, paintRecord == null ? null : paintRecord.paint);

        PaintOrUnpaintPart(part, subPart, materialIndex, paint, isThinnerPaint, playSound);
    }

    private void PaintOrUnpaintPart(Part part, SubPart subPart, int materialIndex, Paint paint, bool isThinnerPaint, bool playSound = true)
    {
        // Thinner resets the slot. It may leave a used-paint item unused, so the list is pruned
        // and refiltered.
        if (isThinnerPaint)
        {
            MultiPaint(part, subPart, materialIndex, null);

            if (RemoveUnusedPaint())
            {
                FilterCategory(m_FilterCategory);
                if (UsedPaintCountChanged != null)
                    UsedPaintCountChanged();
            }
        }
        else
        {
            MultiPaint(part, subPart, materialIndex, paint);
        }

        if(playSound) 
            Player.Instance.PlaySound(SoundDragPaint);
    }

    /// <summary>
    /// Resolves the slot's material from the subpart, or from the part when subPart is null. If the
    /// model groups it with other materials, every member of the group gets the same paint or
    /// reset. Otherwise only this slot changes.
    /// </summary>
    private void MultiPaint(Part part, SubPart subPart, int materialIndex, Paint paint)
    {
        Material mat = null;
        if (null != subPart)
        {
            mat = subPart.materials[materialIndex];
        }
        else
        {
            mat = part.materials[materialIndex];
        }

        var minList = new List<Model.MultiMaterialPaintRecord>();
        if (model.FindMultiMaterialGroupToPaint(mat, ref minList))
        {
            int iCount = minList.Count;
            while (0 < iCount--)
            {
                // Group entries without a part have no paint record. Their instance material
                // receives the parameters of the paint's material, or of its original on reset.
                if (null != minList[iCount].m_Part)
                {
                    if(null == paint)
                    {
                        minList[iCount].m_Part.ResetPaint(minList[iCount].m_SubPart, minList[iCount].m_MaterialIndex);
                    }
                    else
                    {
                        minList[iCount].m_Part.PaintMaterial(minList[iCount].m_SubPart, minList[iCount].m_MaterialIndex, paint);
                    }
                }
                else
                {
                    if (null == paint)
                    {
                        TelrotroUtils.CopyMaterialParams_TelrotroLit_LM_env_opt(minList[iCount].m_Owner.m_Original, minList[iCount].m_Instance);
                    }
                    else
                    { 
                        TelrotroUtils.CopyMaterialParams_TelrotroLit_LM_env_opt(paint.material, minList[iCount].m_Instance);
                    }
                }
            }
        }
        else
        {
            if (null == paint)
            {
                part.ResetPaint(subPart, materialIndex);
            }
            else
            {
                part.PaintMaterial(subPart, materialIndex, paint);
            }
        }
    }

    /// <summary>
    /// With a record, equal means same subpart, index and paint. Without one the slot is unpainted,
    /// so only Thinner counts as equal: Thinner on a bare part is a no-op.
    /// </summary>
    bool PaintRecordEquals(Part.PaintRecord paintRecord, SubPart subPart, int materialIndex, Paint paint, bool isThinnerPaint)
    {
        if(paintRecord != null)
        {
            return paintRecord.subPart == subPart && paintRecord.index == materialIndex && paintRecord.paint == paint;
        }
        else
        {
            return isThinnerPaint;
        }
    }

    /// <summary>
    /// Finds the catalog item by paint name. If it is missing, the items are rebuilt from the paint
    /// manager once before giving up. The item is then marked as used.
    /// </summary>
    void OnPaintPart(Part part, SubPart subPart, int materialIndex, Material paintedMaterial, MaterialGroup materialGroup, ref Paint paint)
    {
        var paint_name = paint.name;

        ItemPaint paintItem = m_Items.Find(ip => ip.paint.name == paint_name);
        if (paintItem == null)
        {
            CreateItems();
            paintItem = m_Items.Find(ip => ip.paint.name == paint_name);
            if (paintItem == null)
                return;
        }
        AddUsedPaint(paintItem);
    }

    void OnApplySticker(Model.StickerRecord record)
    {
        // Matches by Paint reference rather than name. Thinner stickers are not tracked as used.
        ItemPaint paintItem = m_Items.Find(ip => ip.paint == record.Paint);
        if (paintItem == null)
        {
            CreateItems();
            paintItem = m_Items.Find(ip => ip.paint == record.Paint);
            if (paintItem == null)
                return;
        }
        if (paintItem.paint.name != "Thinner")
            AddUsedPaint(paintItem);
    }

    /// <summary>
    /// A removed sticker may leave its paint unused, so the list is pruned and refiltered.
    /// </summary>
    void OnDeleteSticker(Model.StickerRecord record)
    {
        if (RemoveUnusedPaint())
            FilterCategory(m_FilterCategory);
    }

    /// <summary>
    /// |= on bool evaluates both sides, so pruning runs even when a paint was just added. The list
    /// is refiltered if either call changed anything.
    /// </summary>
    bool AddUsedPaint(ItemPaint itemPaint)
    {
        bool result = false;
        result |= AddUsedPaint(itemPaint.paint);
        result |= RemoveUnusedPaint();

        if (result)
            FilterCategory(filterCategory);

        return result;
    }

    bool AddUsedPaint(Paint paint)
    {
        // Used items are separate copies found by name. A new copy goes to index 1 of the master
        // list and is flagged with this inventory's mask. An existing copy only gains the flag.
        var usedPaintItem = m_Items.Find(ip => ip.useMask.HasAny() && ip.paint.name == paint.name);
        if (usedPaintItem == null)
        {
            var item = new ItemPaint(paint);
            item.useMask |= UseMask;
            var prevItemsCount = m_Items.Count;
            m_Items.Insert(1, item);
            if(prevItemsCount < m_Items.Count && UsedPaintCountChanged != null)
                UsedPaintCountChanged();
            return true;
        }
        if (!usedPaintItem.useMask.HasFlag(UseMask))
        {
            usedPaintItem.useMask |= UseMask;
            if (UsedPaintCountChanged != null)
                UsedPaintCountChanged();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Scans used items from the end and recomputes each mask from part paint memory and stickers.
    /// It stops at the first item it removes or changes, so one call makes at most one change.
    /// Returns whether it made one.
    /// </summary>
    bool RemoveUnusedPaint()
    {
        for (int i = m_Items.Count - 1; i >= 0; i--)
        {
            var item = m_Items[i];
            if (!item.useMask.HasAny()) continue;

            var mask = ItemPaint.UseMask.None;
            if (item.useMask.HasFlag(ItemPaint.UseMask.Paint))
            {
                for (int partIndex = 0; partIndex < model.AllParts.Count; partIndex++)
                {
                    var paintRecords = model.AllParts[partIndex].paintMemory;
                    for (int paintIndex = 0; paintIndex < paintRecords.Count; paintIndex++)
                    {
                        var paint = paintRecords[paintIndex].paint;
                        if (paint.name == item.paint.name)
                        {
                            mask |= ItemPaint.UseMask.Paint;
                            break;
                        }
                    }
                    if (mask.HasFlag(ItemPaint.UseMask.Paint)) break;
                }
            }
            if (item.useMask.HasFlag(ItemPaint.UseMask.Sticker))
            {
                for (int sIndex = 0; sIndex < model.Stickers.Count; sIndex++)
                {
                    if (model.Stickers[sIndex].Paint == item.paint)
                    {
                        mask |= ItemPaint.UseMask.Sticker;
                        break;
                    }
                }
            }
            // An item no longer used in any way is dropped; one still partly used keeps only the
            // flags that still hold.
            if (!mask.HasAny())
            {
                m_Items.RemoveAt(i);
                return true;
            }
            else if(item.useMask != mask)
            {
                item.useMask = mask;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// By default removes every used item. With discardStickerPaints false only paint-only items
    /// go, and sticker-used ones lose just the Paint flag.
    /// </summary>
    void DiscardUsedPaints(bool discardStickerPaints = true)
    {
        if (m_Items == null || m_Items.Count == 0) return;

        if (discardStickerPaints)
            m_Items.RemoveAll(item => item.useMask.HasAny());
        else
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                var item = m_Items[i];
                if (item.useMask.HasFlag(ItemPaint.UseMask.Paint))
                {
                    if (!item.useMask.HasFlag(ItemPaint.UseMask.Sticker))
                        m_Items.RemoveAt(i);
                    else
                        item.useMask = item.useMask.RemoveFlag(ItemPaint.UseMask.Paint);
                }
            }
        }

        // The first remaining item gets no separator. Used-paint listeners are notified even when
        // nothing was removed.
        if (m_Items.Count > 0) m_Items[0].showSeparator = false;

        if(UsedPaintCountChanged != null)
            UsedPaintCountChanged();
    }
    #endregion //Paint logic
}
