/*
 * Drives a loading and login screen. Each frame it copies Server_Qin's progress and failure state
 * into text fields. Once progress reaches 100 it hides the wait blocker and shows either
 * TencentButton or TouchToStartButton, depending on isTencentButton and the Plugin_Qin login
 * flags. A repeating LoadWords call animates the blocker's status text every half second. Button
 * handlers forward to Plugin_Qin for login, ads, sharing and exchange, and the static
 * isbuttonpress flag makes further login and start presses do nothing once a login has begun.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.IO;
using UnityEngine.UI;

public class DebugCanvas : MonoBehaviour
{

    public Text ResultText,ResultText2,ResultBuy = null;
    public Text SDKPay = null;
    public Text WaitBlockerTextButton = null;
    public Text WaitBlockerText = null;
    /// <summary>
    /// Update copies this into ResultBuy every frame, so any code can change the shown text by
    /// assigning it.
    /// </summary>
    public static string resultstring = "无";
    public static int ad = 0;
    /// <summary>
    /// Set together with the label text by SDKpay.
    /// </summary>
    private bool isSDKpay = true;
    public GameObject PanelTestButton = null;
    public GameObject TencentButton = null;
    public GameObject WaitBlocker = null;
    public GameObject TouchToStartButton = null;
    public GameObject backgroud = null;
    public bool isPanelTestButton;
    public bool isTencentButton;
    /// <summary>
    /// Cleared the first time the blocker is hidden, so the 100% branches in Update act only once.
    /// </summary>
    private bool WaitBlockerLock = true;
    /// <summary>
    /// Static, so once Update clears it the Tencent branch stays off for the rest of the session,
    /// even if this scene is loaded again.
    /// </summary>
    public static bool tencentbuttonlock = true;
    /// <summary>
    /// Set by Login_WeChat and Login_QQ; while it is true, TouchToStart and all three login
    /// handlers return at once. This class never clears it.
    /// </summary>
    public static bool isbuttonpress = false;
    /// <summary>
    /// Update latches this to true once either diff login flag is set; this class never resets it.
    /// </summary>
    public static bool isshowdiff = false;
    /// <summary>
    /// Used by the login, logout and ad handlers; it is created with new, not taken from
    /// Plugin_Qin.Instance.
    /// </summary>
    public Plugin_Qin q = new Plugin_Qin();
    /// <summary>
    /// Dot counter for LoadWords, cycling through 0 to 3.
    /// </summary>
    private int point = 0;
    void Start()
    {
        // The background loads only when the path stored under LoadPNGBackGround names an existing
        // file; with no stored path GetString gives an empty string and the check fails. LoadImage
        // resizes the 1920x1080 texture to the file's own size.
        if (File.Exists(PlayerPrefs.GetString("LoadPNGBackGround")))
        {
            Texture2D backgroudtt = new Texture2D(1920, 1080);
            backgroudtt.LoadImage(File.ReadAllBytes(PlayerPrefs.GetString("LoadPNGBackGround")));
            backgroud.GetComponent<Renderer>().material.mainTexture = backgroudtt;
        }
        if (isPanelTestButton)
        {
            PanelTestButton.SetActive(true);
        }
        else
        {
            PanelTestButton.SetActive(false);
        }

        // Both start buttons begin hidden, and Update reveals one once loading reaches 100.
        TencentButton.SetActive(false);
        TouchToStartButton.SetActive(false);
        // Runs the first LoadWords at once, then repeats it every 0.5 seconds.
        InvokeRepeating("LoadWords", 0, 0.5f);
    }

    // Update is called once per frame
    void Update()
    {

        // Escape is also the Android back key, so back asks Plugin_Qin to exit.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Plugin_Qin.Instance.Exit(true);
        }

        ResultText.text = "Progress:" + Server_Qin.ServerProgress.ToString() + "%";

        WaitBlockerTextButton.text = Server_Qin.ServerProgress.ToString() + "%";
        // Error details are written only while the flag is set; the text is not cleared if the
        // flag later turns false.
        if (Server_Qin.LoadFailed)
        {
            ResultText2.text = "Progress:网络错误:" + Server_Qin.LoadFailedNumber + ":" + Server_Qin.LoadFailedWord;
        }
        ResultBuy.text = resultstring;
        // Only for the Tencent flow, and only when progress is exactly 100. Clearing
        // tencentbuttonlock inside makes this run once.
        if (tencentbuttonlock && Server_Qin.ServerProgress == 100 && isTencentButton == true)
        {
            WaitBlockerLock = false;
            WaitBlocker.SetActive(false);
            tencentbuttonlock = false;
            if (Plugin_Qin.isQQlogin == false && Plugin_Qin.iswechatlogin == false)
            {
                TencentButton.SetActive(true);
            }

            else if (Plugin_Qin.isdiffQQlogin == true || Plugin_Qin.isdiffwechatlogin == true)
            {
                TencentButton.SetActive(true);
            }
            else if (Plugin_Qin.isdiffQQlogin == false && Plugin_Qin.isdiffwechatlogin == false)
            {
                TencentButton.SetActive(true);
            }
            else
            {
                TouchToStartButton.SetActive(true);

            }


        }
        // Non-Tencent flow: hides the blocker and goes straight to the start button, once.
        if (WaitBlockerLock && Server_Qin.ServerProgress == 100 && isTencentButton == false)
        {
            WaitBlockerLock = false;
            WaitBlocker.SetActive(false);

            TouchToStartButton.SetActive(true);
        }

        // These two checks run every frame, even before loading finishes, and override the buttons
        // set above. When exactly one of isQQlogin and iswechatlogin is true, matching diff flags
        // show the start button and differing diff flags show TencentButton. Example: isQQlogin
        // true, iswechatlogin false and both diff flags false gives TouchToStartButton.
        if (Plugin_Qin.isQQlogin != Plugin_Qin.iswechatlogin && Plugin_Qin.isdiffQQlogin == Plugin_Qin.isdiffwechatlogin)
        {
            TouchToStartButton.SetActive(true);
            TencentButton.SetActive(false);
        }
        if (Plugin_Qin.isQQlogin != Plugin_Qin.iswechatlogin && Plugin_Qin.isdiffQQlogin != Plugin_Qin.isdiffwechatlogin)
        {
            TencentButton.SetActive(true);
            TouchToStartButton.SetActive(false);
        }
        if (isshowdiff == false)
        {
            if (Plugin_Qin.isdiffQQlogin || Plugin_Qin.isdiffwechatlogin)
            {
                isshowdiff = true;
            }
        }


    }

    public void LoadWords()
    {
        // The short loading text is used only when no load error word is set and Server_Qin asks
        // for no resource reload; otherwise the longer resource-update text is shown. In both
        // cases point adds 0 to 3 trailing dots.
        if (Server_Qin.LoadFailedWord == string.Empty && Server_Qin.Instance.ReloadresouceNeed == false)
        {
            if (point == 0)
            {
                WaitBlockerText.text = "加载中";
            }
            if (point == 1)
            {
                WaitBlockerText.text = "加载中.";
            }
            if (point == 2)
            {
                WaitBlockerText.text = "加载中..";
            }
            if (point == 3)
            {
                WaitBlockerText.text = "加载中...";
            }

        }
        else
        {
            if (point == 0)
            {
                WaitBlockerText.text = "游戏更新，正在努力加载资源，请耐心等待";
            }
            if (point == 1)
            {
                WaitBlockerText.text = "游戏更新，正在努力加载资源，请耐心等待.";
            }
            if (point == 2)
            {
                WaitBlockerText.text = "游戏更新，正在努力加载资源，请耐心等待..";
            }
            if (point == 3)
            {
                WaitBlockerText.text = "游戏更新，正在努力加载资源，请耐心等待...";
            }
        }


        // Checked after the dot animation so that the offline or failure text overwrites it. The
        // version check comes last and wins over both.
        if (Server_Qin.IsOnline == false || Server_Qin.LoadFailed == true || Server_Qin.LoadFailedWord != string.Empty)
        {
            WaitBlockerText.text = "网络出错，请联网重启T_T";
        }
        if (Server_Qin.IsOnlineUpdate == true)
        {
            WaitBlockerText.text = "当前版本太久，请下载最新版本";
        }

        // Wraps 3 back to 0, so with the 0.5 s repeat one full dot cycle takes two seconds.
        point++;
        if (point == 4)
        {
            point = 0;
        }
    }
    public void DeteleData()
    {
        // Removes every PlayerPrefs key, including the background path read in Start and every
        // unlock flag that DuiHuanMa writes.
        PlayerPrefs.DeleteAll();
    }
    public void ShowShare()
    {
        ResultText2.text = "MD5:" + Plugin_Qin.MD5March.ToString();
    }
    public void ShowAD()
    {
    }

    public void SDKpay()
    {
        // The label text itself is the state. Any text other than "SDKMode", including the first
        // value, switches to SDKMode with isSDKpay true.
        if ("SDKMode" == SDKPay.text)
        {
            SDKPay.text = "CarriersMode";
            isSDKpay = false;
        }
        else
        {
            SDKPay.text = "SDKMode";
            isSDKpay = true;
        }
    }


    public void pid01()
    {
        Plugin_Qin q = new Plugin_Qin();
    }
    public void pid02()
    {
        Plugin_Qin q = new Plugin_Qin();
    }
    public void pid03()
    {
        Plugin_Qin q = new Plugin_Qin();
    }
    public void pid04()
    {
        Plugin_Qin q = new Plugin_Qin();
    }
    public void pid05()
    {
        Plugin_Qin q = new Plugin_Qin();
    }
    public void pid06()
    {
        Plugin_Qin q = new Plugin_Qin();
    }
    public void pid07()
    {
        Plugin_Qin q = new Plugin_Qin();
    }
    public void sharepicture(string path)
    {
        Plugin_Qin q = new Plugin_Qin();
    }
    public void Exit()
    {
        Plugin_Qin q = new Plugin_Qin();
    }
    public void ScreenShare()
    {
        // The capture file appears later, so the share runs in a coroutine that waits for it. The
        // folder is persistentDataPath on mobile, dataPath on Windows, and dataPath without
        // "/Assets" on macOS. On any other platform the path is just "/screencapture.png".
        Application.CaptureScreenshot("screencapture.png");

        string imagePath = string.Empty;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            imagePath = Application.persistentDataPath;
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            imagePath = Application.dataPath;
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            imagePath = Application.dataPath;
            imagePath = imagePath.Replace("/Assets", null);
        }
        imagePath += "/screencapture.png";

        StartCoroutine(CorSharePNG(imagePath));
    }

    public void TouchToStart()
    {
        // Ignored once a login press has set isbuttonpress; otherwise SplashScreen1 loads in the
        // background.
        if (isbuttonpress)
        {
            return;

        }
       AsyncOperation async = Application.LoadLevelAsync("SplashScreen1");
       PrintLocal("Plugin_Qin.isQQlogin=" + Plugin_Qin.isQQlogin + " Plugin_Qin.iswechatlogin=" + Plugin_Qin.iswechatlogin);
       PrintLocal("Plugin_Qin.isdiffQQlogin=" + Plugin_Qin.isdiffQQlogin + " Plugin_Qin.isdiffwechatlogin=" + Plugin_Qin.isdiffwechatlogin);
       
    }

    public void PrintLocal(string msg)
    {
    }

    IEnumerator CorSharePNG(string imagePath)
    {
        Plugin_Qin q = new Plugin_Qin();
        // Polls once a second with no timeout. A file already at that path ends the wait at once.
        while (!File.Exists(imagePath))
        {
            yield return new WaitForSeconds(1);
        }
        q.SharePNG(imagePath, true);
        yield return null;
    }

    public void Login_Visitor()
    {
        if (isbuttonpress)
        {
            return;

        }
       // Clears the stored account through Plugin_Qin.Instance before logging in with mode 0.
       // Unlike the other login handlers it leaves isbuttonpress false, so it can be pressed
       // again.
       Plugin_Qin.Instance.TencentAcount(string.Empty);
       q.TencentLogin(0);
    }

    public void Login_WeChat()
    {
        if (isbuttonpress)
        {
            return;

        }
        // Mode 1 here and mode 2 in Login_QQ. The flag set afterwards makes later login and start
        // presses do nothing.
        q.TencentLogin(1);
        isbuttonpress = true;
    }

    public void Login_QQ()
    {
        if (isbuttonpress)
        {
            return;

        }
        q.TencentLogin(2);
        isbuttonpress = true;
    }

    public void Loginout()
    {
        q.TencentLoginOut();
    }

    public void ButtonADEvent0()
    {
        // Each ad button passes one slot number, 0 to 3, to ShowAd and then to RewardAd.
        q.ShowAd(0);
        q.RewardAd(0);
    }
    public void ButtonADEvent1()
    {
        q.ShowAd(1);
        q.RewardAd(1);
    }
    public void ButtonADEvent2()
    {
        q.ShowAd(2);
        q.RewardAd(2);
    }
    public void ButtonADEvent3()
    {
        q.ShowAd(3);
        q.RewardAd(3);
    }
    public void ButtonExchange()
    {
        Plugin_Qin.Exchange();
    }
}
