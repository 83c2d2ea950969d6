/*
 * Builds a grid of buttons, one for each model product that ProductIndexLoader reports as cached,
 * and lets the user switch the active model by clicking a button. The current model's button is
 * marked as selected. Setup runs from OnEnable through OnVRModeEntered and teardown runs from
 * OnDisable through OnVRModeLeft, so the items are rebuilt every time the object is enabled. The
 * nested BoxArtCachedLoader supplies each thumbnail in one of three ways: from a JPG cache on
 * disk, by shrinking box art already in memory, or by queueing a download. It reports each result
 * through BoxArtAvailable, and OnBoxArtAvailable matches it to a button by name. A click runs the
 * _ChangeModel coroutine; the fade it starts is reversed by OnModelPostChange, which also
 * refreshes the selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using System.IO;

#pragma warning disable 0168 // warning: variable declared but not used
#pragma warning disable 0219 // warning: variable assigned but not used
#pragma warning disable 0414 // warning: private field assigned but not used

public sealed class UiBehaviourChangeModel : UiBehaviourBase
{
    /// <summary>
    /// Distance the thumbnail RawImage is moved to negative local z while the pointer is over its
    /// button; the inspector limits it to 0–200.
    /// </summary>
    [Range(0, 200)]
    [SerializeField]
    float m_ItemHighlightZAmount = 50.0f;

    /// <summary>
    /// Shadow tint for the current model's button; a deselected button gets back m_ItemShadowColor,
    /// which Awake reads from the template.
    /// </summary>
    [SerializeField]
    Color m_ItemShadowColorSelected = new Color32(165, 165, 165, 255);

    /// <summary>
    /// Each item button is named this prefix plus its package name. Box art, hover and selection
    /// all find their button by rebuilding that name, so they assume one button per package name.
    /// </summary>
    const string BUTTON_ITEM_PREFIX = "ButtonItem#";
    const string IMAGE_SELECTION = "ImageSelection";
    const string IMAGE_SHADOW = "Shadow";

    Text m_TextTitle;
    GridLayoutGroup m_Grid;
    Button m_ButtonItem;
    Color m_ItemShadowColor;
    string m_CurrentPackageName;
    /// <summary>
    /// One loader lives as long as the component; its Init and Destroy are paired with each enable
    /// and disable.
    /// </summary>
    BoxArtCachedLoader m_BoxArtCachedLoader = new BoxArtCachedLoader();

    protected override void Awake()
    {
        base.Awake();

        m_TextTitle = GetChild<Text>("TextTitle");
        m_TextTitle.text = TextDatabase.Localize[2007];
        m_Grid = GetChild<GridLayoutGroup>("Grid");

        // The hidden ButtonItem child is only a template: CreateItem clones it and DestroyItems
        // skips it.
        m_ButtonItem = GetChild<Button>("ButtonItem");
        m_ButtonItem.gameObject.SetActive(false);
        // Capture the template's unselected shadow colour so _ChangeModel can restore it on the
        // button being deselected.
        m_ItemShadowColor = m_ButtonItem.GetChild<Image>(IMAGE_SHADOW).color;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // If VR mode is already active when this game object is enabled, sign up for VR mode events now. 
        OnVRModeEntered();
    }

    protected override void OnDisable()
    {
        OnVRModeLeft();

        base.OnDisable();
    }

    void Update()
    {
        // Drives the loader's download queue every frame; with an empty queue it does no work.
        m_BoxArtCachedLoader.Update();
    }

    void OnVRModeEntered()
    {
        Game.Instance.ModelPostChange += OnModelPostChange;
        // Init subscribes before CreateItems calls LoadBoxArt, so downloads that finish later
        // still reach this loader.
        m_BoxArtCachedLoader.Init();
        m_BoxArtCachedLoader.BoxArtAvailable += OnBoxArtAvailable;

        CreateItems();
        // UpdateSelection needs the items to exist, because it looks up the current model's button
        // by name.
        UpdateSelection();
    }

    void OnVRModeLeft()
    {
        CancelInvoke();

        Game.Instance.ModelPostChange -= OnModelPostChange;
        m_BoxArtCachedLoader.BoxArtAvailable -= OnBoxArtAvailable;
        // Destroy clears the pending queue and releases BoxArtLoader's cache, so downloads still
        // outstanding are no longer tracked.
        m_BoxArtCachedLoader.Destroy();

        DestroyItems();
    }

    void OnBoxArtAvailable(string packageName, Texture2D boxArt)
    {
        // The callback can arrive when the grid is gone or with no texture; both cases are
        // ignored.
        if (m_Grid == null || boxArt == null)
        {
            return;
        }

        Button button = m_Grid.GetChild<Button>(BUTTON_ITEM_PREFIX + packageName);
        RawImage ri = button.GetComponentInChildren<RawImage>();
        Text text = button.GetComponentInChildren<Text>();
        ri.texture = boxArt;
        // The text label holds the localized model name as a fallback and is hidden once a
        // thumbnail is shown.
        text.enabled = false;
    }

    void OnModelPostChange(Model newModel)
    {
        Game.Instance.CardboardManager.Recenter();
        GuiFader.FadeOut(0.25f);
        UpdateSelection();
    }

    void CreateItems()
    {
        // Walks the product list from the last entry to the first, and each new button is appended
        // to the grid, so the last product is shown first. For example, with 3 entries the indexes
        // visited are 2, 1, 0.
        for (var i = ProductIndexLoader.Instance.productInfo.Count; i-- > 0; )
        {
            var productInfo = ProductIndexLoader.Instance.productInfo[i];
            if (ProductIndexLoader.Instance.IsInCache(productInfo) && productInfo.ProductType == E_ProductType.Model)
            {
                var modelInfo = productInfo as ModelInfo;
                CreateItem(modelInfo);
                // Box art is requested only after the button exists, because LoadBoxArt can raise
                // BoxArtAvailable straight away and OnBoxArtAvailable looks the button up by name.
                m_BoxArtCachedLoader.LoadBoxArt(modelInfo);
            }
        }
    }

    void CreateItem(ModelInfo modelInfo)
    {
        if (modelInfo == null)
        {
            return;
        }

        GameObject buttonItemGO = UnityEngine.Object.Instantiate(m_ButtonItem.gameObject);
        buttonItemGO.name = BUTTON_ITEM_PREFIX + modelInfo.PackageName;
        // Passing false keeps the template's local layout instead of its world position, and the
        // grid then places the clone.
        buttonItemGO.GetComponent<RectTransform>().SetParent(m_Grid.gameObject.transform, false);

        Button buttonItem = buttonItemGO.GetComponent<Button>();
        // true includes inactive objects, because the clone copies the template's inactive state
        // until SetActive(true) at the end.
        Text text = buttonItemGO.GetComponentInChildren<Text>(true);

        Image selectionImage = buttonItem.GetChild<Image>(IMAGE_SELECTION);
        selectionImage.enabled = false;

        text.text = TextDatabase.Localize[modelInfo.DisplayNameId];
        text.enabled = true;

        // Each lambda captures its own modelInfo, so every button reports the model it was made
        // for.
        buttonItem.onClick.AddListener(() => {
            OnModelButtonClick(modelInfo);
        });

        // Relies on the template's EventTrigger already holding PointerEnter and PointerExit
        // entries.
        buttonItem.GetComponent<EventTrigger>().triggers.Find(e => e.eventID == EventTriggerType.PointerEnter).callback.AddListener((evtData) => {
            OnModelButtonPointerEnter(modelInfo);
        });

        buttonItem.GetComponent<EventTrigger>().triggers.Find(e => e.eventID == EventTriggerType.PointerExit).callback.AddListener((evtData) => {
            OnModelButtonPointerExit(modelInfo);
        });

        buttonItemGO.SetActive(true);
    }

    void DestroyItems()
    {
        // true includes inactive buttons, so hidden clones are removed as well.
        var buttons = m_Grid.GetComponentsInChildren<Button>(true);
        foreach (var button in buttons)
        {
            if (button == m_ButtonItem)
            {
                continue;
            }

            // Each thumbnail is a texture made by the loader for this button alone, so it is
            // destroyed with the button to free its memory.
            var rawImage = button.gameObject.GetComponentInChildren<RawImage>(true);
            var texture = rawImage.texture;
            if (texture != null)
            {
                Destroy(texture);
            }

            Destroy(button.gameObject);
        }
    }

    sealed class BoxArtCachedLoader
    {
        /// <summary>
        /// Thumbnails are a quarter of the source size on each side; for example, 1024×512 becomes
        /// 256×128.
        /// </summary>
        const int TEXTURE_RESIZE_DIV_FACTOR = 4;

        const string CACHE_DIRECTORY_NAME = "BoxArtThumbnails";

        /// <summary>
        /// Raised with the package name and the resized thumbnail once a thumbnail is ready.
        /// </summary>
        public Action<string, Texture2D> BoxArtAvailable;

        /// <summary>
        /// Products whose box art was found neither on disk nor in memory. Each stays here until
        /// OnBoxArtLoaded removes it or Destroy clears the list.
        /// </summary>
        List<BoxArt> m_BoxArtsToLoad = new List<BoxArt>();

        public void Init()
        {
            if (BoxArtLoader.Instance != null)
            {
                BoxArtLoader.Instance.BoxArtLoaded += OnBoxArtLoaded;
            }
        }

        public void Destroy()
        {
            m_BoxArtsToLoad.Clear();

            if (BoxArtLoader.Instance != null)
            {
                BoxArtLoader.Instance.BoxArtLoaded -= OnBoxArtLoaded;
                BoxArtLoader.Instance.ReleaseCache();
            }
        }

        /// <summary>
        /// Tries three sources in order: the disk cache, then box art already held by the ModelInfo
        /// (resized and written to disk), then a queued download.
        /// </summary>
        public void LoadBoxArt(ModelInfo modelInfo)
        {
            string packageName = modelInfo.PackageName;

            Texture2D boxArt = null;

            if (IsCached(packageName))
            {
                boxArt = LoadFromCache(packageName);
            }

            // A disk hit skips resizing. A cache file that fails to load falls through to the
            // in-memory box art and is overwritten.
            if (boxArt == null && modelInfo.BoxArt != null)
            {
                boxArt = ResizeBoxArt(modelInfo.BoxArt, TEXTURE_RESIZE_DIV_FACTOR);
                SaveToCache(packageName, boxArt);
            }

            if (boxArt != null)
            {
                if (BoxArtAvailable != null)
                {
                    BoxArtAvailable(packageName, boxArt);
                }
            }
            else
            {
                var idx = ProductIndexLoader.Instance.GetRawIndex(modelInfo);
                m_BoxArtsToLoad.Add(new BoxArt(idx, E_ProductType.Model));
            }
        }

        public void Update()
        {
            // Each frame, asks BoxArtLoader again for every queued item whose raw product still
            // has no box art.
            for (var i = 0; i < m_BoxArtsToLoad.Count; i++)
            {
                var item = m_BoxArtsToLoad[i];
                if (ProductIndexLoader.Instance.GetRawItem(item.index, item.type).BoxArt == null)
                {
                    BoxArtLoader.Instance.DownloadBoxArt(item, false);
                }
            }
        }

        void OnBoxArtLoaded(int idx, E_ProductType productType)
        {
            // Only loads that this loader queued are handled; any other notification from
            // BoxArtLoader returns here.
            var item = m_BoxArtsToLoad.Find(item_ => item_.index == idx && item_.type == productType);
            if (item == null)
            {
                return;
            }

            var productInfo = ProductIndexLoader.Instance.GetRawItem(idx, productType);
            if (productInfo != null && productInfo.BoxArt != null)
            {
                string packageName = productInfo.PackageName;
                Texture2D resized = ResizeBoxArt(productInfo.BoxArt, TEXTURE_RESIZE_DIV_FACTOR);

                // The full-size box art is resized before it is dropped from BoxArtLoader.
                // Removing the item from the queue stops Update from requesting it again.
                BoxArtLoader.Instance.DeleteBoxArt(item);
                m_BoxArtsToLoad.Remove(item);
                SaveToCache(packageName, resized);

                if (BoxArtAvailable != null)
                {
                    BoxArtAvailable(packageName, resized);
                }
            }
        }

        static Texture2D LoadFromCache(string packageName)
        {
            byte[] bytes = null;
            string path = GetCachePath(packageName, false);
            try
            {
                // Any read error, such as a missing file, is swallowed and treated as a cache
                // miss.
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
            }

            if (bytes != null)
            {
                // The 1×1 size is only a start; LoadImage replaces the size and pixels with the
                // decoded image.
                Texture2D tex = new Texture2D(1, 1, TextureFormat.RGB24, false);
                if (tex.LoadImage(bytes))
                {
                    const int MIN_DIMENSION = 8; // Min dimension that can be reasonably expected from a box art thumbnail
                    // Both sides must be larger than 8. A decoded image of 8×8 or smaller counts
                    // as a miss, so LoadBoxArt rebuilds it from the source.
                    if (tex.width > MIN_DIMENSION && tex.height > MIN_DIMENSION)
                    {
                        return tex;
                    }
                }
            }

            return null;
        }

        static bool SaveToCache(string packageName, Texture2D boxArt)
        {
            // Encodes as JPG at quality 90 before writing.
            byte[] bytes = boxArt.EncodeToJPG(90);
            string path = GetCachePath(packageName, true);
            try
            {
                File.WriteAllBytes(path, bytes);
            }
            catch (Exception)
            {
                // A write failure is reported as false instead of thrown.
                return false;
            }
            return true;
        }

        static Texture2D ResizeBoxArt(Texture2D boxArt_RWdisabled, int scaleDiv = 4)
        {
            // Integer division: a side of 300 with scaleDiv 4 becomes 75.
            int width = boxArt_RWdisabled.width / scaleDiv;
            int height = boxArt_RWdisabled.height / scaleDiv;

            // Blitting into a temporary render texture of the target size scales the image on the
            // GPU, so the source does not have to be CPU-readable. The result is copied into an
            // RGB24 Texture2D before the temporary is released.
            RenderTexture rt = RenderTexture.GetTemporary(width, height);
            Graphics.Blit(boxArt_RWdisabled, rt);
            Texture2D tex = RenderUtils.RenderTextureToTexture2D(rt, TextureFormat.RGB24);
            RenderTexture.ReleaseTemporary(rt);

            return tex;
        }

        static bool IsCached(string packageName)
        {
            // Does not create the folder; if it is missing, the package simply reports as not
            // cached.
            string path = GetCachePath(packageName);
            return File.Exists(path);
        }

        static string GetCachePath(string packageName, bool createDir = false)
        {
            // For package name P the path is temporaryCachePath/BoxArtThumbnails/P.jpg.
            return string.Format("{0}/{1}.jpg", GetCacheDir(createDir), packageName);
        }

        static string GetCacheDir(bool create = false)
        {
            var dir = Application.temporaryCachePath + "/" + CACHE_DIRECTORY_NAME;
            if (create)
            {
                var info = new DirectoryInfo(dir);
                if (!info.Exists)
                {
                    // Created only when writing, so SaveToCache never fails on a missing folder.
                    info.Create();
                }
            }
            return dir;
        }
    }

    void OnModelButtonClick(ModelInfo modelInfo)
    {
        // Clicking the current model, or clicking while a load is in progress, does nothing.
        if (modelInfo.PackageName == m_CurrentPackageName || Game.LoadInProgress)
        {
            return;
        }

        StartCoroutine(_ChangeModel(modelInfo));
    }

    void OnModelButtonPointerEnter(ModelInfo modelInfo)
    {
        Button button = m_Grid.GetChild<Button>(BUTTON_ITEM_PREFIX + modelInfo.PackageName);
        RectTransform rt = button.GetComponentInChildren<RawImage>().GetComponent<RectTransform>();
        // Hover moves the thumbnail to z = -m_ItemHighlightZAmount (by default -50), and pointer
        // exit puts it back at 0.
        rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y, -m_ItemHighlightZAmount);
    }

    void OnModelButtonPointerExit(ModelInfo modelInfo)
    {
        Button button = m_Grid.GetChild<Button>(BUTTON_ITEM_PREFIX + modelInfo.PackageName);
        RectTransform rt = button.GetComponentInChildren<RawImage>().GetComponent<RectTransform>();
        rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y, 0.0f);
    }

    void UpdateSelection()
    {
        // The current package name is read from Game, not from the click, so it matches whatever
        // model is actually loaded.
        m_CurrentPackageName = Game.Instance.Model.AssetBundleInfo.PackageName;
        Button button = m_Grid.GetChild<Button>(BUTTON_ITEM_PREFIX + m_CurrentPackageName);
        Image selectionImage = button.GetChild<Image>(IMAGE_SELECTION);
        Image shadowImage = button.GetChild<Image>(IMAGE_SHADOW);

        // Disabling the Button component makes the current model unclickable, while the selection
        // image and selected shadow colour mark it.
        button.enabled = false;
        selectionImage.enabled = true;
        shadowImage.color = m_ItemShadowColorSelected;
    }

    IEnumerator _ChangeModel(ModelInfo modelToLoad)
    {
        // Guard against running while the game is unloading.
        if (Game.Instance == null)
        {
            yield break;
        }

        // Undo UpdateSelection's marks on the old button, restoring the shadow colour captured in
        // Awake.
        Button btnCurrent = m_Grid.GetChild<Button>(BUTTON_ITEM_PREFIX + m_CurrentPackageName);
        Image selCurrent = btnCurrent.GetChild<Image>(IMAGE_SELECTION);
        Image shadowCurrent = btnCurrent.GetChild<Image>(IMAGE_SHADOW);

        btnCurrent.enabled = true;
        selCurrent.enabled = false;
        shadowCurrent.color = m_ItemShadowColor;

        Button btnToLoad = m_Grid.GetChild<Button>(BUTTON_ITEM_PREFIX + modelToLoad.PackageName);
        // The target button is disabled so it cannot be clicked again while the change runs.
        btnToLoad.enabled = false;

        MonzoBase.VRMode = true;

        // The fade-in has to finish before the old model is reset and cleared.
        yield return GuiFader.FadeIn(0.25f);
        GuiInspiration.Reinit(modelToLoad.PackageName);
        // Restore any moved white walls and redefine stairs
        Game.Instance.Model.ResetToDefaultState();

        // Make sure hinge & slider waydoors don't try to reconstruct their doors
        Player.Instance.BlackBoard.Desire.OrbitCamera.HideModel = true;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // make sure our new model won't call Model_DiscardOverride
        Game.Instance.SetActiveModel(null);
        // Tell web portal our new model's package name
        PersistentInfo.Instance.modelInfo = modelToLoad;
        PersistentInfo.Instance.packageName = modelToLoad == null ? string.Empty : modelToLoad.PackageName; //hack until webapp start giving the right package name

        // Unload unused Visual Assets to reduce memory consumption
        AsyncOperation statusUnload = Resources.UnloadUnusedAssets();
        // Polls once per frame until unloading is done, so SetStartupModel runs only after unused
        // assets are freed.
        while (!statusUnload.isDone) 
        {
            yield return null;
        }
        yield return new WaitForEndOfFrame();

        // Runs last, after the old model has been cleared, PersistentInfo updated and memory
        // freed.
        Game.Instance.SetStartupModel();
    }
}
