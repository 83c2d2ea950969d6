/*
 * Represents a bag of parts shown on a plate, where each child transform of the bag is a dummy
 * named after a part in the model. Init moves the bag under caseRoot and looks up each named part.
 * It records parts that are already assembled, places a visual clone of every other part at its
 * dummy, then sets the cover renderer opaque or transparent. FadeCover animates the cover's alpha
 * on a material obtained once through coverMaterial, UpdateShownParts moves newly assembled parts
 * out of the pending list, and OnDestroy removes clones, the material and the work group. caseRoot
 * and cover have to be set before Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#pragma warning disable 0414 // private field assigned but not used.

[System.Serializable]
public class Bag : MonoBehaviour
{
    // this is the name of an existing transform
    public GameObject m_InitialPartDummy;
    public Texture2D m_CoverImage;
    public float m_Scale;
    public int m_ChapterIndex;
    public LocalizedText m_BagNameTextID;
    /// <summary>
    /// Dummies in this array get no visual clone, but their parts are still tracked as pending.
    /// </summary>
    public GameObject[] m_HiddenParts;
    public Group workGroupStore { get; private set; }
    public Part initialPart { get { return m_InitialPart; } private set { m_InitialPart = value; } }
    public List<PartPair> parts { get { return m_Parts; } }
    public List<Part> assembledParts { get { return m_AssembledParts; } }
	
    /// <summary>
    /// True when no part is pending, at least one is assembled and the assembled count does not
    /// exceed the part count of the first assembled part's group; for example 3 assembled, none
    /// pending and a group of 10 parts gives true.
    /// </summary>
    public bool assembled
    {
        get
        {
            return (m_Parts.Count == 0 
                 && m_AssembledParts.Count > 0 
                 && m_AssembledParts.Count <= m_AssembledParts[0].Group.parts.Count);
        }
    }
    /// <summary>
    /// True when parts are pending and none is assembled yet; Init and UpdateShownParts make the
    /// cover opaque only in this case.
    /// </summary>
    public bool virgin { get { return (m_Parts.Count > 0 && m_AssembledParts.Count == 0); } }

    public Transform caseRoot { get; set; }
    public Vector3 caseOriginalPos { get; set; }
    public Vector3 plateOriginalPos { get; set; }
    [HideInInspector]
    public bool m_OpenBag;
    public bool fadeInProgress { get; set; }

    private List<PartPair> m_Parts;
    private List<Part> m_AssembledParts;
    public int chapterIndex { get { return m_ChapterIndex; } }

    private Model m_Model;
    private Model model { get { return m_Model; } set { m_Model = value; } }

    private Part m_InitialPart;
    private Renderer m_Cover;
    public Renderer cover { get { return m_Cover; } set { m_Cover = value; } }

    private Material m_CoverMaterial;

    private Color m_OriginalColor = Color.white;

    // cache
    private Transform m_Transform;
    private Transform m_OriginalParent;

    #region property
    /// <summary>
    /// Created on first use from the cover's shared material. The result replaces the cover's
    /// shared material, and its color becomes m_OriginalColor, the base for fades and ResetFade.
    /// Returns null while cover is unset.
    /// </summary>
    Material coverMaterial
    {
        get
        {
            if (m_CoverMaterial == null && cover != null)
            {
                m_CoverMaterial = TelrotroUtils.InstantiateMaterial(cover.sharedMaterial);
                m_OriginalColor = m_CoverMaterial.color;
                cover.sharedMaterial = m_CoverMaterial;
            }
            return m_CoverMaterial;
        }
    }
    #endregion property

    #region life_cycle
    /// <summary>
    /// Needs a parent transform, since plateOriginalPos is the offset from it, and a Model
    /// somewhere above.
    /// </summary>
    void Awake()
    {
        initialPart = null;

        m_Transform = transform;
        m_OriginalParent = m_Transform.parent;
        plateOriginalPos = m_Transform.position - m_Transform.parent.position;
        m_Model = gameObject.GetFirstComponentUpward<Model>();
    }
    void Start()
    {
    }
    void OnDestroy()
    {
        DestroyParts();
        DestroyMaterial();
        DestroyWorkGroup();
    }
    #endregion life_cycle

    #region helper
    /// <summary>
    /// Opaque green at half intensity, used as the done sign and as the tint when a bag becomes
    /// assembled while fading in.
    /// </summary>
    static readonly Color finishedBagColor = new Color(0, 0.5f, 0.0f, 1);

    void InitDummyParts()
    {
        m_Parts = new List<PartPair>();
        m_AssembledParts = new List<Part>();
        // find dummy inside bag dummy and search if part exists in Model
        Transform initialPartDummyTransform = m_InitialPartDummy != null ? model.RootObject.transform.FindChildByName(m_InitialPartDummy.name) : null;
        initialPart = initialPartDummyTransform != null ? initialPartDummyTransform.GetComponent<Part>() : null;
        for (int i = 0; i < m_Transform.childCount; ++i)
        {
            Transform dummyTransform = m_Transform.GetChild(i);
            // check if this particular part has been assembled
            string partName = dummyTransform.name;
            InstantiatePart(dummyTransform, partName);
        }
    }
    void InstantiatePart(Transform dummyPart, string partName)
    {
        // Dummies whose name matches no Part in the model are ignored.
        Transform modelTransform = model.RootObject.transform.FindChildByName(partName);
        Part part = modelTransform ? modelTransform.GetComponent<Part>() : null;
        if (!modelTransform || part == null)
        {
            return;			// not found
        }
        part.Bag = this;

        // Parts already in an assembled group get no clone and go straight to m_AssembledParts.
        if (part.Group != null && part.Group.assembled)
        {
            m_AssembledParts.Add(part);
            return;
        }
        Part visualPart = null;
        if (!HasToBeHidden(dummyPart))
        {
            // The clone is reduced to this part and parented to the dummy with an identity local
            // transform, so it sits exactly at the dummy. It is then shown without sound.
            visualPart = Instantiate(part, dummyPart.position, dummyPart.rotation) as Part;
            visualPart.DestroyOtherPartsInHierarchy();
            visualPart.transform.parent = dummyPart;
            visualPart.gameObject.SetIdentityLocalTransform();
            visualPart.Show(E_ShowStyle.Normal, false);		// don't play sound
        }
        AddPartPair(part, visualPart);
    }
    bool HasToBeHidden(Transform dummyPart)
    {
        for (int i = 0; i < m_HiddenParts.Length; ++i)
        {
            // Null entries are skipped; matching is by game object identity.
            if (m_HiddenParts[i] && m_HiddenParts[i] == dummyPart.gameObject)
            {
                return true;
            }
        }
        return false;
    }
    public struct PartPair
    {
        public Part m_OriginalPart;
        public Part m_VisualPart;
        public PartPair(Part originalPart, Part visualPart)
        {
            m_OriginalPart = originalPart;
            m_VisualPart = visualPart;
        }
    }
    void AddPartPair(Part originalPart, Part visualPart)
    {
        PartPair partPair = new PartPair(originalPart, visualPart);
        // AddUnique compares both references of the struct, so the same part with the same clone
        // is listed once.
        m_Parts.AddUnique(partPair);
    }

    void InitTransform()
    {
        m_Transform.parent = caseRoot;
    }
    void DeinitTransform()
    {
        m_Transform.parent = m_OriginalParent;
    }
    /// <summary>
    /// Nulls both lists afterwards, so Init must run again before UpdateShownParts can do anything.
    /// </summary>
    void DestroyParts()
    {
        if (m_Parts != null)
        {
            for (int i = 0; i < m_Parts.Count; i++)
            {
                PartPair partPair = m_Parts[i];
                if (partPair.m_VisualPart != null)
                {
                    Destroy(m_Parts[i].m_VisualPart.gameObject);
                }
            }
            m_Parts.Clear();
            m_Parts = null;
        }
        if (m_AssembledParts != null)
        {
            m_AssembledParts.Clear();
            m_AssembledParts = null;
        }
    }
    #endregion helper

    public void Init()
    {
        // Clearing first keeps repeated Init calls from leaving old clones behind.
        // ResetFade(!virgin) gives an untouched bag an opaque, enabled cover and any started or
        // empty bag a transparent, disabled one.
        DestroyParts();
        InitTransform();
        InitDummyParts();
        ResetFade(!virgin);
    }

    public void Deinit()
    {
        DeinitTransform();
    }

    public void CreateWorkGroup()
    {
        workGroupStore = new Group(Model.nameWorkGroup + " [" + name + "]", true);		// set isAssembled to true to get the extra events
        workGroupStore.position = model.RootObject.transform.position;
        // The group's layer is the layer named Model.nameWorkGroup, so a layer of that name has to
        // exist.
        workGroupStore.gameObject.layer = LayerMask.NameToLayer(Model.nameWorkGroup);
    }
    public void DestroyWorkGroup()
    {
        if (workGroupStore != null)
        {
            workGroupStore.Destroy(false);
            workGroupStore = null;
        }
    }
    void DestroyMaterial()
    {
        if (m_CoverMaterial != null)
        {
            Destroy(m_CoverMaterial);
            m_CoverMaterial = null;
        }
    }
    /// <summary>
    /// Writes m_OriginalColor with alpha 0 or 1, clears fadeInProgress and enables the cover only
    /// when opaque; a fade coroutine already running is not stopped by this.
    /// </summary>
    void ResetFade(bool transparent = false)
    {
        Color color = m_OriginalColor;
        color.a = (transparent) ? 0 : 1;
        coverMaterial.color = color;
        fadeInProgress = false;
        cover.enabled = !transparent;
    }
    /// <summary>
    /// Returns null when there is no cover, otherwise the coroutine so a caller can yield on it.
    /// </summary>
    public Coroutine FadeCover(bool fadeOut)
    {
        if (cover == null)
        {
            return null;
        }
        return StartCoroutine(_FadeCover(fadeOut));
    }
    IEnumerator _FadeCover(bool fadeOut)
    {
        float target = (fadeOut) ? 0 : 1;           // this is the target value (opaque or transparent)
        // Alpha changes by 2 per second when fading out and 1 per second when fading in, so a full
        // fade takes about 0.5 s or 1 s after the initial delay of 0.2 s or 0.4 s.
        float step = (fadeOut) ? -2 : 1;            // fade in/out
        bool done = false;
        fadeInProgress = true;
        if (fadeOut)
        {
            ShowParts(true);
        }
        else
        {
            cover.enabled = true;
        }
        // An assembled bag skips the animation and goes fully transparent immediately.
        if (assembled)
        {
            Color _col = m_OriginalColor;
            _col.a = 0;
            coverMaterial.color = _col;
            cover.sharedMaterial = coverMaterial;
            fadeInProgress = false;
            yield break;
        }
        yield return new WaitForSeconds((fadeOut) ? .2f : .4f); // this is intended!
        while (!done)
        {
            Color _col = coverMaterial.color;
            float t = _col.a;
            // Example: fading out from alpha 1 with 0.1 s frames gives 0.8, 0.6 and so on. A value
            // past the target is clamped to it, which lets the Approximately check below end the
            // loop.
            t += step * Time.deltaTime;
            // make sure we stop at the right value
            if ((fadeOut && t < target) || (!fadeOut && t > target))
            {
                t = target;
            }
            if (!fadeOut && assembled)
            {
                // If the bag became assembled while fading in, the color is scaled from
                // finishedBagColor; at t = 0.5 this gives green 0.25 before alpha is set to 0.5.
                _col = finishedBagColor * t;
            }
            _col.a = t;
            coverMaterial.color = _col;
            cover.sharedMaterial = coverMaterial;


            if (Mathf.Approximately(t, target))
            {
                done = true;
            }
            yield return new WaitForEndOfFrame();
        }
        if (!fadeOut)
        {
            ShowParts(false);
        }
        else
        {
            // After a fade-out the cover is disabled, matching ResetFade's transparent state.
            cover.enabled = false;
        }
        fadeInProgress = false;
    }
    public void ShowParts(bool show)
    {
    }
    public void UpdateShownParts()
    {
        if (m_Parts == null)
        {
            return;
        }
        // Moves every pending part whose group is now assembled into m_AssembledParts and destroys
        // its clone immediately. The index is stepped back after RemoveAt so the entry that
        // shifted into slot i is checked too.
        for (int i = 0; i < m_Parts.Count; ++i)
        {
            if (m_Parts[i].m_OriginalPart.Group != null && m_Parts[i].m_OriginalPart.Group.assembled)
            {
                m_AssembledParts.Add(m_Parts[i].m_OriginalPart);
                Part visualPart = m_Parts[i].m_VisualPart;
                m_Parts.RemoveAt(i);
                if (visualPart != null)
                {
                    DestroyImmediate(visualPart.gameObject);
                }
                --i;
            }
        }
        if (assembled)
        {
            ShowDoneSign(true);
        }
        ResetFade(!virgin);
    }

    /// <summary>
    /// Tints the cover green for a finished bag or restores its original color, keeping the same
    /// material instance.
    /// </summary>
    void ShowDoneSign(bool show)
    {
        coverMaterial.color = (show) ? finishedBagColor : m_OriginalColor;
        cover.sharedMaterial = coverMaterial;
    }
}
