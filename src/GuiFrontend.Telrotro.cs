/*
 * Shared base for the GUI frontends. A static facade lets any code push, pop, query or close views
 * on whichever frontend is currently shown. When no frontend is registered, each helper does
 * nothing or returns null or false. The shown frontend registers itself in OnShow and pushes its
 * serialized default views, and the persistent-view rules then veto popping or hiding those
 * defaults and the tutorial screen. Store helpers choose between offer and product popups, map
 * error codes to caption and text IDs, and gate the disk-full popup through a static flag.
 */
using System.Collections;
using UnityEngine;

public abstract class GuiFrontendTelrotro : GuiFrontend
{
    public static readonly string viewName_ScreenHub = "Screen_Hub";

    protected static readonly string viewName_ScreenTutorial = "Screen_Tutorial";
    protected static readonly string viewName_ScreenPhotoEditor = "Screen_PhotoEditor";
    protected static readonly string viewName_PopupDiskFull = "Popup_DiskFullOk";
    protected static readonly string viewName_PopupError = "Popup_Error";

    /// <summary>
    /// Views pushed in array order each time the frontend is shown; their object names also mark
    /// them as persistent in ProcessPersistentViews.
    /// </summary>
    [SerializeField]
    private GuiView[] m_DefaultViews;

    /// <summary>
    /// The frontend that the static helpers act on. It is the last one whose OnShow ran, so only
    /// one frontend at a time is reachable this way.
    /// </summary>
    private static GuiFrontend ActiveFrontend;
    /// <summary>
    /// Set once a disk-full popup is shown and cleared by a negative amount, so the popup appears
    /// once per full-cache episode unless forced. It is shared by every frontend.
    /// </summary>
    private static bool cacheFull = false;
    public enum E_OnAllowView
    {
        None = 0x01,
        Pop = 0x02,
        Hide = 0x04,
        All = Pop | Hide
    }

    protected abstract void OnShowPhotoEditor(bool show, int modelNameId, string packageName);
    protected abstract void PushTutorial();

    protected abstract void OnAppFocus();
    protected abstract void OnAppPause();

    // STATIC METHODS --------------------------------------------------------------------------------------------------

    public static T ShowScreen<T>() where T : GuiView
    {
        if (ActiveFrontend.FastIsNull())
        {
            return null;
        }

        return ActiveFrontend.PushView<T>();
    }

    public static GuiView ShowScreen(string viewName)
    {
        if (ActiveFrontend.FastIsNull())
        {
            return null;
        }

        return ActiveFrontend.PushView(viewName);
    }

    public static void HideScreen<T>() where T : GuiView
    {
        if (ActiveFrontend.FastIsNull())
        {
            return;
        }

        ActiveFrontend.PopView<T>();
    }

    public static T GetScreen<T>() where T : GuiView
    {
        if (ActiveFrontend.FastIsNull())
        {
            return null;
        }

        return ActiveFrontend.GetView<T>(true);
    }

    public static bool IsStacked<T>() where T : GuiView
    {
        if (ActiveFrontend.FastIsNull())
        {
            return false;
        }

        return ActiveFrontend.Contains<T>(true);
    }

    public static GuiView TopScreen()
    {
        if (ActiveFrontend.FastIsNull())
        {
            return null;
        }

        return ActiveFrontend.TopView;
    }

    public static void CloseAll(bool force = true)
    {
        if (ActiveFrontend.FastIsNull())
        {
            return;
        }

        ActiveFrontend.PopAllViews(force);
    }

    public static void CloseUntil<T>() where T : GuiView
    {
        if (ActiveFrontend.FastIsNull())
        {
            return;
        }

        ActiveFrontend.PopViewsUntil<T>(true);
    }

    /// <summary>
    /// Shows either an offer popup or a product detail popup, never both in one call; a null
    /// product shows nothing.
    /// </summary>
    public static void DisplayProductDetailPopup(ProductInfo inf, System.Func<bool> acceptHit, bool shopStuff)
    {
        if (inf == null)
        {
            return;
        }

        var pil = SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance;

        ShopSettings.ProductOffer offer;
        // An unowned, uncached product with a valid offer gets the offer popup instead. If an
        // offer popup is already stacked, the detail popup path runs.
        if (!pil.IsPurchased(inf) &&
            !pil.IsInCache(inf) &&
            pil.HasValidOffer(inf, out offer) &&
            !IsStacked<GuiViewPopupOffer>())
        {
            var po = ShowScreen<GuiViewPopupOffer>();
            if (po != null)
            {
                po.AssignOffer = offer;
            }

            return;
        }

        // The black backdrop is pushed only if absent, so repeated calls don't stack several of
        // them.
        if (!IsStacked<GuiViewBlack>())
        {
            ShowScreen<GuiViewBlack>();
        }

        // Display a regular detail popup
        if (inf.ProductType == E_ProductType.Bargain)
        {
            var ppd = ShowScreen<GuiViewPopupProductBundle>();

            if (ppd == null)
            {
                return;
            }

            ppd.ProductData(inf, shopStuff);
            ppd.AcceptHit += acceptHit;
        }
        else
        {
            var ppd = ShowScreen<GuiViewPopupProductStandard>();

            if (ppd == null)
            {
                return;
            }

            ppd.ProductData(inf, shopStuff);
            ppd.AcceptHit += acceptHit;
        }
    }

    /// <summary>
    /// None shows nothing. While an error popup is stacked no second one is pushed, so the first
    /// error stays on screen.
    /// </summary>
    public static void ShowError(E_Error error = E_Error.None)
    {
        if (error == E_Error.None)
        {
            return;
        }

        if (IsStacked<GuiViewPopupError>())
        {
            return;
        }

        var popup = ShowScreen<GuiViewPopupError>();

        if (popup == null)
        {
            return;
        }

        // Each error maps to a caption and body text ID; codes not listed fall to the generic pair
        // in default.
        switch (error)
        {
            case E_Error.BundleNotCompatible:
                popup.Caption.TextID = 2054;
                popup.Text.TextID = 2064;
                break;
            case E_Error.BuyIapFailed:
                popup.Caption.TextID = 2056;
                popup.Text.TextID = 2057;
                break;
            case E_Error.HostNotResovled:
                popup.Caption.TextID = 2058;
                popup.Text.TextID = 2059;
                break;
            case E_Error.ShopNotInitializedYet:
                popup.Caption.TextID = 107;
                popup.Text.TextID = 4105;
                break;
            case E_Error.FileNotFound:
                popup.Caption.TextID = 2061;
                popup.Text.TextID = 2055;
                break;
            case E_Error.BuyOrDownloadNotAllowed:
                popup.Caption.TextID = 2062;
                popup.Text.TextID = 2063;
                break;
            case E_Error.MissingPackagesOrMigration:
                popup.Caption.TextID = 113;
                popup.Text.TextID = 4106;
                break;
            case E_Error.FileNotFound404:
                popup.Caption.TextID = 2061;
                popup.Text.TextID = 2055;
                break;
            case E_Error.GatewayTimeout504:
                popup.Caption.TextID = 2066;
                popup.Text.TextID = 2065;
                break;
            default:
                popup.Caption.TextID = 2050;
                popup.Text.TextID = 2051;
                break;
        }
    }

    /// <summary>
    /// A non-negative byte count shows the disk-full popup; any negative value only clears
    /// cacheFull, which re-arms the popup.
    /// </summary>
    public static void ShowFreeSpaceError(long freeSpaceNeeded, bool force = false)
    {
        if (freeSpaceNeeded >= 0)
        {
            if (!cacheFull || force)
            {
                // Integer division truncates to whole mebibytes, and the format below turns 0 into
                // 1. For example, 500000 bytes gives 0 and is shown as 1 MB, while 5500000 bytes
                // gives 5 MB.
                var freeMb = freeSpaceNeeded / 1024 / 1024;
                // The direct cast requires the view of that name to be a GuiViewPopupOk; otherwise
                // it throws.
                var popup = (GuiViewPopupOk)ShowScreen(viewName_PopupDiskFull);

                if (popup == null)
                {
                    return;
                }

                popup.Text.Text = string.Format(TextDatabase.Localize[2053], (freeMb > 0 ? freeMb : 1) + " MB");
                // Set only after the popup exists, so a failed push leaves the popup eligible next
                // time.
                cacheFull = true;
            }
        }
        else if (freeSpaceNeeded < 0)
        {
            cacheFull = false;
        }
    }

    // PRIVATE METHODS -------------------------------------------------------------------------------------------------

    protected override void OnInitialize()
    {
        if (!ReferenceEquals(PhotoEditor.Instance, null))
        {
            PhotoEditor.Instance.ShowPhotoEditor += OnShowPhotoEditor;
        }

        DlcManager.ProductDownloadEnd += OnDownloadEnd;

        SetVolume(Options.Instance.VolumeSound);
    }

    protected override void OnDeinitialize()
    {
        DlcManager.ProductDownloadEnd -= OnDownloadEnd;

        if (!ReferenceEquals(PhotoEditor.Instance, null))
        {
            PhotoEditor.Instance.ShowPhotoEditor -= OnShowPhotoEditor;
        }
    }

    protected override bool OnAllowPopView(GuiView view)
    {
        return ProcessPersistentViews(view, E_OnAllowView.Pop);
    }

    protected override bool OnAllowHideView(GuiView view)
    {
        return ProcessPersistentViews(view, E_OnAllowView.Hide);
    }

    protected override void OnShow()
    {
        // Registers before pushing the defaults, so static helpers reached during those pushes
        // already target this frontend.
        ActiveFrontend = this;

        foreach (var it in m_DefaultViews)
        {
            PushView(it);
        }
    }

    protected override void OnHide()
    {
        // Clears the registration only if it still points here, so hiding an older frontend after
        // a newer one was shown keeps the newer one reachable.
        if (ActiveFrontend.FastEquals(this))
        {
            ActiveFrontend = null;
        }
    }

    /// <summary>
    /// Every push and pop resets the static hint, if one exists.
    /// </summary>
    protected override void OnViewPushed(GuiView view)
    {
        ResetPersistentViews();
    }

    protected override bool OnAllowPushView(GuiView view)
    {
        var name = view.name;

        // A stacked black backdrop is popped before an error popup goes in; the base decision
        // still applies afterwards.
        if (name.Equals(viewName_PopupError))
        {
            if (Contains<GuiViewBlack>(true))
            {
                PopView<GuiViewBlack>();
            }
        }

        return base.OnAllowPushView(view);
    }

    protected override void OnViewPopped(GuiView view)
    {
        ResetPersistentViews();
    }

    /// <summary>
    /// Waits one frame, then hides a leftover store-connecting popup on both focus gain and loss.
    /// Only gaining focus calls the subclass hook.
    /// </summary>
    private IEnumerator OnApplicationFocus(bool focus)
    {
        yield return null;

        if (IsStacked<GuiViewPopupConnectingTelrotroStore>())
        {
            HideScreen<GuiViewPopupConnectingTelrotroStore>();
        }

        if (focus)
        {
            OnAppFocus();
        }
    }

    /// <summary>
    /// Follows the same pattern as focus handling, but here the subclass hook runs only when
    /// pausing.
    /// </summary>
    private IEnumerator OnApplicationPause(bool pause)
    {
        yield return null;

        if (IsStacked<GuiViewPopupConnectingTelrotroStore>())
        {
            HideScreen<GuiViewPopupConnectingTelrotroStore>();
        }

        if (pause)
        {
            OnAppPause();
        }
    }

    /// <summary>
    /// Returns false to veto the pop or hide. While a Tutorial exists and is unfinished, the
    /// tutorial screen can't be removed. A default view can't be removed either, except that
    /// Screen_Hub may be hidden but not popped. Every other view is allowed, matching by object
    /// name.
    /// </summary>
    private bool ProcessPersistentViews(GuiView view, E_OnAllowView allow)
    {
        var viewName = view.name;

        if (!SingletonMonoBehaviourPersistent<Tutorial>.Instance.FastIsNull() &&
            !SingletonMonoBehaviourPersistent<Tutorial>.Instance.finished)
        {
            if (viewName.Equals(viewName_ScreenTutorial))
            {
                return false;
            }
        }

        // For example, with defaults Screen_Hub and one other view, hiding Screen_Hub returns true
        // and popping it returns false. Either request on the other default returns false.
        for (var i = 0; i < m_DefaultViews.Length; ++i)
        {
            if (viewName.Equals(m_DefaultViews[i].name))
            {
                if (allow == E_OnAllowView.Hide && m_DefaultViews[i].name.Equals(viewName_ScreenHub))
                {
                    return true;
                }

                return false;
            }
        }

        return true;
    }

    private void ResetPersistentViews()
    {
        var sh = SingletonMonoBehaviourPersistent<StaticHint>.Instance;

        if (!sh.FastIsNull())
        {
            sh.Reset();
        }
    }

    /// <summary>
    /// Shows the store-connecting popup at most once; OnBuyResult, OnDownloadEnd and focus or pause
    /// hide it again.
    /// </summary>
    private void OnBuyRequest()
    {
        if (!IsStacked<GuiViewPopupConnectingTelrotroStore>())
        {
            ShowScreen<GuiViewPopupConnectingTelrotroStore>();
        }
    }

    /// <summary>
    /// Failed and Cancelled both report BuyIapFailed; any result other than those and Success only
    /// hides the connecting popup.
    /// </summary>
    private void OnBuyResult(IAP.E_Buy result, ProductInfo inf)
    {
        if (IsStacked<GuiViewPopupConnectingTelrotroStore>())
        {
            HideScreen<GuiViewPopupConnectingTelrotroStore>();
        }

        if (result == IAP.E_Buy.Failed || result == IAP.E_Buy.Cancelled)
        {
            ShowError(E_Error.BuyIapFailed);
        }
        else if (result == IAP.E_Buy.Success)
        {
            // After a success, a visible offers button holding an offer for the purchased package
            // gets an empty ProductOffer in its place.
            var ob = GetView<GuiViewOffersButton>(true);

            if (ob.FastIsNull())
            {
                return;
            }

            if (!ob.Visible)
            {
                return;
            }

            var offer = ob.AssignOffer;
            if (string.Equals(offer.PackageName, inf.PackageName))
            {
                ob.AssignOffer = new ShopSettings.ProductOffer();
            }
        }
    }

    private void OnBuyNullRequest()
    {
        ShowError(E_Error.BuyOrDownloadNotAllowed);
    }

    private void OnDownloadEnd(ProductDlc dlc)
    {
        if (IsStacked<GuiViewPopupConnectingTelrotroStore>())
        {
            HideScreen<GuiViewPopupConnectingTelrotroStore>();
        }
    }
}
