/*
 * Builds a grid of thumbnail buttons from the photo studio's background list and applies the one
 * picked, either as a flat camera background texture or as a skydome placed around the model.
 * Enabling the panel subscribes to model changes and builds the buttons. Disabling it cancels
 * pending invokes, hides any dome, destroys the buttons and unsubscribes. A model change runs that
 * teardown and rebuild, then refreshes the cross-section toggle after a delay. m_Items and the
 * button names share one index. m_CurrentSkydome records whether a dome is shown, and it decides
 * between the show, switch and hide paths and how the camera far clip plane is set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public sealed class UiBehaviourBackgrounds : UiBehaviourBase
{
    /// <summary>
    /// Depth in local units by which a hovered thumbnail is pulled toward the viewer; at 50 its z
    /// becomes -50.
    /// </summary>
    [Range(0.0f, 200.0f)]
    [SerializeField]
    private float m_ItemHighlightZAmount = 50.0f;

    /// <summary>
    /// Name of the template button; each clone gets this name plus its index, which is how the
    /// hover handlers find it again.
    /// </summary>
    private const string BUTTON_ITEM = "ButtonItem";

    private Text m_TextTitle;
    private GridLayoutGroup m_Grid;
    private Button m_ButtonItem;
    private Image m_PanelCrossSection;
    private Toggle m_ToggleCrossSection;
    private Button m_ButtonExhibitMode;

    /// <summary>
    /// Backgrounds shown in the grid, sorted by id; null until CreateItems runs with a photo studio
    /// present.
    /// </summary>
    private List<BackgroundBase> m_Items;

    // current dome
    private GameObject m_CurrentSkydome;

    /// <summary>
    /// Read through Game.Instance on every access, so it follows model swaps and may be null.
    /// </summary>
    private Model Model
    {
        get
        {
            return Game.Instance.Model;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        m_TextTitle = this.GetChild<Text>("TextTitle");
        m_TextTitle.text = TextDatabase.Localize[1481];

        m_Grid = this.GetChild<GridLayoutGroup>("Grid");

        m_ButtonItem = this.GetChild<Button>(BUTTON_ITEM);
        // The template stays inactive in the grid so it is never laid out or clicked, yet remains
        // available for cloning; DestroyItems skips it.
        m_ButtonItem.gameObject.SetActive(false);

        m_PanelCrossSection = this.GetChild<Image>("CrossSection");
        m_ToggleCrossSection = this.GetChild<Toggle>("ToggleCrossSection");
        (m_ToggleCrossSection.GetComponentInChildren<Text>()).text = TextDatabase.Localize[1004];
        m_ToggleCrossSection.onValueChanged.AddListener(OnToggleCrossSectionValueChanged);

        m_ButtonExhibitMode = this.GetChild<Button>("ButtonExhibitMode");
        m_ButtonExhibitMode.GetComponentInChildren<Text>().text = TextDatabase.Localize[1483];
        m_ButtonExhibitMode.onClick.AddListener(() => { Game.Instance.CardboardManager.ExhibitMode = true; });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        this.OnVRModeEntered();
    }

    protected override void OnDisable()
    {
        this.OnVRModeLeft();

        base.OnDisable();
    }

    private void OnVRModeEntered()
    {
        Game.Instance.ModelPostChange += this.OnModelPostChange;

        CreateItems();

        UpdateToggleCrossSection();
    }

    private void OnVRModeLeft()
    {
        // Cancels a pending delayed UpdateToggleCrossSection so it cannot run after the panel is
        // disabled.
        this.CancelInvoke();
        this.HideDome();
        DestroyItems();

        Game.Instance.ModelPostChange -= this.OnModelPostChange;
    }

    private void OnModelPostChange(Model newModel)
    {
        // Rebuilds for the new model, since both the dome entries in the grid and the dome itself
        // depend on the model's package.
        OnVRModeLeft();

        OnVRModeEntered();

        // note: it's workaround to avoid CrossSection.BeginInit access Mesh.vertices too early (needs waiting for deserialization)
        Invoke("UpdateToggleCrossSection", 0.5f);
    }

    private void CreateItems()
    {
        if(PhotoStudio.Instance == null)
        {
            return;
        }

        m_Items = new List<BackgroundBase>();

        // Computed once per rebuild; dome entries are listed only when every download for the
        // current model's package is complete.
        bool bIsDomeAvailable = IsDomeAvailable();
        for (int i = 0; i < PhotoStudio.Instance.backgroundManager.backgrounds.Count; i++)
        {
            BackgroundBase background = PhotoStudio.Instance.backgroundManager.backgrounds[i];

            if(background.category == BackgroundBase.E_Category.E_CPlane ||
                background.category == BackgroundBase.E_Category.E_CModel && bIsDomeAvailable)
            {
                m_Items.Add(background);
            }
        }

        // Sorting by id fixes the order, so the index baked into button names and click handlers
        // matches m_Items.
        m_Items.Sort((b1, b2) => { return b1.id.CompareTo(b2.id); });

        for (int i = 0; i < m_Items.Count; i++)
        {
            Texture2D thumbnail = m_Items[i].textureGui;

            GameObject buttonItem = Instantiate(m_ButtonItem.gameObject);
            buttonItem.name = BUTTON_ITEM + i;
            (buttonItem.GetComponent<RectTransform>()).SetParent(m_Grid.gameObject.transform, false);
            buttonItem.GetComponentInChildren<RawImage>(true).texture = thumbnail;

            Button buttonComponent = buttonItem.GetComponent<Button>();

            // Copy of the loop variable; without it every lambda would capture the single i and
            // see its final value, m_Items.Count.
            int index = i;
            buttonComponent.onClick.AddListener(() => OnBackgroundButtonClick(index));

            var triggerComponent = buttonComponent.GetComponent<EventTrigger>();

            // Relies on the template's EventTrigger having PointerEnter and PointerExit entries,
            // since Find returns null otherwise.
            var pointEnterEntry = triggerComponent.triggers.Find(e => e.eventID == EventTriggerType.PointerEnter);
            pointEnterEntry.callback.AddListener((evtData) => OnBackgroundButtonPointerEnter(index));

            var pointExitEntry = triggerComponent.triggers.Find(e => e.eventID == EventTriggerType.PointerExit);
            pointExitEntry.callback.AddListener((evtData) => OnBackgroundButtonPointerExit(index));

            buttonItem.SetActive(true);
        }
    }

    private void DestroyItems()
    {
        // Including inactive children also finds the template, which is skipped so it can be
        // cloned again.
        var children = m_Grid.GetComponentsInChildren<Button>(true);
        foreach (var b in children)
        {
            if (b.Equals(m_ButtonItem)) continue;

            Destroy(b.gameObject);
        }

        // m_Items is only created when PhotoStudio exists; without it, the list stays null and
        // there is nothing to clear.
        if (m_Items != null)
        {
            m_Items.Clear();
        }
    }

    private void OnBackgroundButtonClick(int index)
    {
        ChangeBackground(index);
    }

    private void OnBackgroundButtonPointerEnter(int index)
    {
        // Finds the clone by its indexed name in the grid rather than keeping a reference to it.
        var buttonItem = m_Grid.GetChild<Button>(BUTTON_ITEM + index);
        var rectTransform = buttonItem.GetComponentInChildren<RawImage>().GetComponent<RectTransform>();

        rectTransform.localPosition = new Vector3(
            rectTransform.localPosition.x,
            rectTransform.localPosition.y,
            -m_ItemHighlightZAmount
            );
    }

    private void OnBackgroundButtonPointerExit(int index)
    {
        var buttonItem = m_Grid.GetChild<Button>(BUTTON_ITEM + index);
        var rectTransform = buttonItem.GetComponentInChildren<RawImage>().GetComponent<RectTransform>();

        rectTransform.localPosition = new Vector3(
            rectTransform.localPosition.x,
            rectTransform.localPosition.y,
            0.0f
            );
    }

    private void OnToggleCrossSectionValueChanged(bool value)
    {
        // Ignored when there is no model, no cross-section manager, or the manager reports itself
        // unavailable.
        if (this.Model && this.Model.CrossSectionMgr && this.Model.CrossSectionMgr.isAvailable)
        {
            this.Model.CrossSectionMgr.ShowCrossSection(value);
        }
    }

    private void UpdateToggleCrossSection()
    {
        // True when there is no model, or when the model has a non-empty work group.
        bool workgroupAvailable = (!this.Model || (this.Model.WorkGroup != null && !this.Model.WorkGroup.empty));
        bool crossSectionAvailable = this.Model && this.Model.CrossSectionMgr && this.Model.CrossSectionMgr.isAvailable;

        // The toggle is shown only when both hold; with no model crossSectionAvailable is false,
        // so the toggle stays hidden.
        bool bShowCrossSection = workgroupAvailable ? crossSectionAvailable : false;

        m_PanelCrossSection.gameObject.SetActive(true);
        m_ToggleCrossSection.gameObject.SetActive(bShowCrossSection);
        // Setting isOn fires onValueChanged when the value changes, which passes the current shown
        // state back to ShowCrossSection.
        m_ToggleCrossSection.isOn = (crossSectionAvailable && this.Model.CrossSectionMgr.isShown);
    }

    private void ChangeBackground(int index)
    {
        // Returns early for an index outside the current list, including when the list is empty.
        if (index < 0 || index >= m_Items.Count)
        {
            return;
        }

        var background = m_Items[index];

        switch (background.category)
        {
            case BackgroundBase.E_Category.E_CPlane:
                {
                    this.ShowBackground(background);
                }
                break;
            case BackgroundBase.E_Category.E_CModel:
                {
                    // ShowDome returns false when a dome is already shown or preparation fails;
                    // SwitchDome then asks the loader to switch the existing dome, and it does
                    // nothing if there is none.
                    if(this.ShowDome() == false)
                    {
                        this.SwitchDome();
                    }
                }
                break;
        }
    }

    private void ShowBackground(BackgroundBase background)
    {
        HideDome();

        // Restores full reflection lightness, which ShowDome sets to zero.
        ReflectionPlaneManager.m_GlobalReflectionLightnessCoeff = 1.0f;
        GameCamera.Instance.Background.BackgroundTextureName = background.textureFullName;
    }

    // Dome

    private bool IsDomeAvailable()
    {
        // False without a model, so dome entries are left out of the grid.
        return this.Model != null ?
            DomeLoader.Instance.HasAllDownloaded(this.Model.AssetBundleInfo.PackageName) : false;
    }

    private bool ShowDome()
    {
        // don't show the same background
        if (m_CurrentSkydome == null)
        {
            ReflectionPlaneManager.m_GlobalReflectionLightnessCoeff = 0.0f;

            // Dome items exist only when IsDomeAvailable saw a model, so Model is expected to be
            // set here; on success the out field marks the dome as shown.
            if (DomeLoader.Instance.PrepareDome(
                this.Model.AssetBundleInfo.PackageName, out m_CurrentSkydome))
            {
                AssignSkydomeData();
                return true;
            }
        }

        return false;
    }

    private bool SwitchDome()
    {
        if(m_CurrentSkydome != null)
        {
            // The out argument replaces m_CurrentSkydome with whatever the loader returns.
            if(DomeLoader.Instance.SwitchDome(out m_CurrentSkydome))
            {
                AssignSkydomeData();
                return true;
            }
        }

        return false;
    }

    private bool HideDome()
    {
        // Returns true only when a dome was shown; clearing the field lets the next ShowDome
        // prepare a fresh dome.
        if(m_CurrentSkydome != null)
        {
            m_CurrentSkydome = null;

            // remove other dome object in the scene
            DomeLoader.Instance.ReleaseDome();

            // Restores the plain orbit far clip range that AssignSkydomeData may have stretched.
            GameCamera.Instance.CurrentCamera.farClipPlane =
                Player.Instance.BlackBoard.Desire.OrbitCamera.FarClipRange;

            return true;
        }

        return false;
    }

    private void AssignSkydomeData()
    {
        // adding offset to avoid ground inside to the dome
        m_CurrentSkydome.transform.position =
            Model.transform.position + Vector3.down * 0.015f;
        m_CurrentSkydome.transform.localScale = Vector3.one * this.Model.BackgroundSkydomeScale;
        
        // Fallback multiplier used when the dome has no renderer to measure.
        float factor = 2.0f; 
        var mrs = m_CurrentSkydome.GetComponentInChildren<Renderer>();
        if (mrs != null)
        {
            float r = mrs.bounds.size.magnitude; 
            // The bounds diagonal divided by the orbit far range gives how far the clip plane must
            // stretch to reach the dome, with a minimum of 1: a diagonal of 300 with a range of
            // 100 gives 3 and a far plane of 300, while a diagonal of 50 gives 0.5, which is
            // raised to 1.
            factor = r / Player.Instance.BlackBoard.Desire.OrbitCamera.FarClipRange;
            factor = Mathf.Max(1.0f, factor);
        }

        GameCamera.Instance.CurrentCamera.farClipPlane =
            Player.Instance.BlackBoard.Desire.OrbitCamera.FarClipRange * factor;
    }
}
