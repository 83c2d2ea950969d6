/*
 * Hub-scene frontend that hooks hub, box-art and product-index events on top of the shared base.
 * It hides the offers button while the gallery, collection or offer popup is pushed, and resets
 * the hub camera when the stack returns to the hub. Event handlers only set flags: a toast after a
 * network index reload, and an offer check after focus or pause. OnUpdate consumes those flags at
 * most once per second, when the right screen is on top.
 */
using UnityEngine;

public sealed class GuiFrontendHub : GuiFrontendTelrotro
{
    public static readonly string viewName_ScreenShop = "Screen_Shop";
    public static readonly string viewName_ScreenCollection = "Screen_Collection";
    public static readonly string viewName_PhotoGallery = "Screen_PhotoGallery";
    public static readonly string viewName_ScreenDownloadList = "Screen_DownloadList";
    public static readonly string viewName_ScreenSettings = "Screen_Settings";
    public static readonly string viewName_ScreenSettingsControls = "Screen_SettingsControls";
    public static readonly string viewName_PopupGift = "Popup_Gift";

    private static readonly string viewName_PopupOffer = "Popup_Offer";

    /// <summary>
    /// Set by OnPilLoaded and cleared once the toast has been shown over the hub.
    /// </summary>
    private bool m_ShowToast;
    /// <summary>
    /// Set on app focus, pause or shop init, and consumed in OnUpdate.
    /// </summary>
    private bool m_ShowOffer;
    /// <summary>
    /// Time of the last full OnUpdate pass, used to throttle it to once per second.
    /// </summary>
    private float m_UpdateTimer;

    // PRIVATE METHODS -------------------------------------------------------------------------------------------------

    protected override void OnInitialize()
    {
        base.OnInitialize();

        Hub.Instance.ShowHub += new Hub.ShowHubDelegate(OnShowHub);
        SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.CheckCanDownload += CanDownloadBoxArt;
        SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.ProductIndexLoaded += OnPilLoaded;
    }

    /// <summary>
    /// Unsubscribes in reverse, with null checks because singletons can be gone at teardown; the
    /// box-art cache is released here too.
    /// </summary>
    protected override void OnDeinitialize()
    {
        if (!ReferenceEquals(Hub.Instance, null))
        {
            Hub.Instance.ShowHub -= new Hub.ShowHubDelegate(OnShowHub);
        }

        if (!ReferenceEquals(SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance, null))
        {
            SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.ProductIndexLoaded -= OnPilLoaded;
        }

        if (!ReferenceEquals(SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance, null))
        {
            SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.ReleaseCache();
            SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.CheckCanDownload -= CanDownloadBoxArt;
        }

        base.OnDeinitialize();
    }

    /// <summary>
    /// Runs before base and sees the stack after the pop. Returning to Screen_Hub resets the camera
    /// angles, unless the popped view was a settings screen or a modal.
    /// </summary>
    protected override void OnViewPopped(GuiView view)
    {
        if (!ReferenceEquals(HubCamera.Instance, null) &&
            !ReferenceEquals(TopView, null) &&
            TopView.name.Equals(viewName_ScreenHub))
        {
            var keepAngle = view.name == viewName_ScreenSettings ||
                            view.name == viewName_ScreenSettingsControls;

            if (!keepAngle && !(view is GuiViewModal))
            {
                HubCamera.Instance.ResetHubCameraAngles();
            }
        }

        // Mirrors OnViewPushed: the offers button reappears once one of these three views is
        // popped.
        if (view.name == viewName_PhotoGallery ||
            view.name == viewName_ScreenCollection ||
            view.name == viewName_PopupOffer)
        {
            var offerBtn = GetView<GuiViewOffersButton>(true);
            if (!ReferenceEquals(offerBtn, null))
            {
                offerBtn.Visible = true;
            }
        }

        base.OnViewPopped(view);
    }

    protected override void OnViewPushed(GuiView view)
    {
        base.OnViewPushed(view);

        if (view.name == viewName_PhotoGallery ||
            view.name == viewName_ScreenCollection ||
            view.name == viewName_PopupOffer)
        {
            var offerBtn = GetView<GuiViewOffersButton>(true);
            if (!ReferenceEquals(offerBtn, null))
            {
                offerBtn.Visible = false;
            }
        }
    }

    protected override void OnShow()
    {
        base.OnShow();

        // Seeds the throttle, so the first OnUpdate check comes about a second after showing.
        m_UpdateTimer = Time.timeSinceLevelLoad;

        if (PersistentInfo.Instance.openShopAfterLoad)
        {
            PushView(viewName_ScreenShop);
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // For example, with the timer at 10.0, a call at 10.5 returns early and the call at 11.0
        // runs and moves the timer to 11.0.
        if ((Time.timeSinceLevelLoad - m_UpdateTimer) < 1.0f)
        {
            return;
        }

        m_UpdateTimer = Time.timeSinceLevelLoad;

        // The timer is already advanced, so a loading hub or an empty stack skips this second's
        // checks instead of retrying every frame.
        if (ReferenceEquals(Hub.Instance, null) ||
            Hub.Instance.LoadInProgress)
        {
            return;
        }

        if (ReferenceEquals(TopView, null))
        {
            return;
        }

        var topHub = string.Equals(TopView.name, viewName_ScreenHub);
        var topShop = string.Equals(TopView.name, viewName_ScreenShop);

        // The toast waits until the hub is on top; until then the flag stays set.
        if (m_ShowToast)
        {
            if (topHub)
            {
                var toast = GetView<GuiViewPopupToast>(true);

                if (!toast.FastIsNull())
                {
                    toast.ShowToast(1035);
                }

                m_ShowToast = false;
            }
        }

        // With the shop on top, offers are checked every second regardless of the flag; the hub
        // checks only when flagged.
        if ((m_ShowOffer && topHub) || topShop)
        {
            CheckOffers();

            m_ShowOffer = false;
        }
    }

    protected override void OnShowPhotoEditor(bool show, int modelNameId, string packageName)
    {
        PopViewsUntil(viewName_PhotoGallery, false);

        if (show)
        {
            PushView(viewName_ScreenPhotoEditor);
        }
    }

    private void OnShowHub(bool show)
    {
        if (show)
        {
            PushTutorial();
        }
    }

    protected override void PushTutorial()
    {

    }

    protected override void OnAppFocus()
    {
        m_ShowOffer = true;
    }

    protected override void OnAppPause()
    {
        m_ShowOffer = true;
    }

    /// <summary>
    /// remainingCache is the number of bytes needed beyond the free cache space. A download is
    /// allowed only when free space exceeds the size by more than 1 MiB. For example, a 3 MB file
    /// with 10 MB free gives -7 MB and is allowed, while 3.5 MB free gives -0.5 MB and is refused.
    /// </summary>
    private static bool CanDownloadBoxArt(long size)
    {
        var remainingCache = size - SingletonMonoBehaviourPersistent<DlcManager>.Instance.GetCacheFreeSpace();

        if (remainingCache < -(1024 * 1024))
        {
            if (IsStacked<GuiMenuHub>() && !ReferenceEquals(Hub.Instance, null))
            {
                // A negative amount only re-arms the disk-full popup, and only while the hub menu
                // is stacked.
                ShowFreeSpaceError(-1);
            }

            return true;
        }
        else
        {
            if (IsStacked<GuiMenuHub>() && !ReferenceEquals(Hub.Instance, null))
            {
                // The shortfall is clamped to 0, which ShowFreeSpaceError still shows as 1 MB,
                // once until it is re-armed.
                ShowFreeSpaceError(remainingCache >= 0 ? remainingCache : 0, false);
            }

            return false;
        }
    }

    /// <summary>
    /// Only a network load matters. If the shop or collection is open, the stack is unwound toward
    /// the hub menu and a toast is queued for OnUpdate.
    /// </summary>
    private void OnPilLoaded(bool fromNet)
    {
        if (!fromNet)
        {
            return;
        }

        if (IsStacked<GuiMenuProductShop>() ||
            IsStacked<GuiMenuProductCollection>())
        {
            m_ShowToast = true;
            PopViewsUntil<GuiMenuHub>(false);
        }
    }

    private void OnShopInitialized()
    {
        m_ShowOffer = true;
    }

    private void CheckOffers()
    {
        if (IsStacked<GuiViewDownloadList>())
        {
            return;
        }
    }
}
