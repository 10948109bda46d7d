/*
 * Connects Unity to the current Android activity for ads, login, toasts and quitting, using
 * AndroidJavaObject calls. It also receives ad callbacks that grant rewards. One instance survives
 * scene loads. On Android, Start caches the activity in ao, registers four ad kinds with the id
 * set picked by symbol, and requests a banner every 60 seconds. Other components call
 * AdShowRequest_Unity with a type code to show or close ads, and Quit_Unity to leave. onAdClose,
 * onAdFailed and onAdClick check PlayerPrefs flags, and when a flag equals 1 they grant its reward
 * and reset it to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public enum ShopItemType
{
    Player,

    Weapon,

    PowerUp,

    SpecialBundle
}

public enum PowerUpType
{
    Heal,

    Immortal,

    Freeze
}

public enum MissionType
{
    Kill,

    Shoot,

    ClearWave,

    DealDamage,

    Run,

    PickUpWeapon,

    Headshot
}

public class SDKManager : MonoBehaviour
{
    /// <summary>
    /// Set by Start on Android only and null elsewhere, so Login, ShowToast, showAd and onAdFailed
    /// depend on Start having run on Android.
    /// </summary>
    private AndroidJavaObject ao;
    /// <summary>
    /// Registered by Awake; ShowB, ShowAD2001 and WatchVideoContinue reach this component through
    /// GetInstance.
    /// </summary>
    private static SDKManager instance;
    private float timerFull = 0;
    /// <summary>
    /// Fixed by this initializer. It picks which id set Start registers and whether Quit_Unity uses
    /// the Android quit call or Application.Quit. With this value Start schedules no Login, and
    /// Quit_Unity calls Application.Quit.
    /// </summary>
    private string symbol = "TOUTIAO";
    public static SDKManager GetInstance()
    {
        if (instance == null)
        {
            instance = new SDKManager();
        }
        return instance;
    }
    // Use this for initialization
    void Awake()
    {

        // A second SDKManager is destroyed at once, so only the first one survives scene loads.
        gameObject.name = "SDKManager";
        if (instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
    }
    string[] adnum_1 = new string[4] { "AD_ACCOUNT_ID", "jili", "OPEN_ID_1", "BUY_FULLSCREEN_OPEN_ID" };
    string[] adnum_2 = new string[4] { "AD_ACCOUNT_ID", "jili", "OPEN_ID_2", "OPEN_ID_3" };
    void Start()
    {

        // Off Android nothing is registered and ao stays null.
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                ao = jc.GetStatic<AndroidJavaObject>("currentActivity");
                // Each branch registers interstitial, full-screen video, reward and banner ads
                // through InitializeAds, each with an ad id, an open id and two ints that are
                // passed on unchanged.
                if (symbol == "爱奇艺")
                {
                    InitializeAds("UInitInterstitialAd", ao, "IQIYI_INTERSTITIAL_ID", "IQIYI_INTERSTITIAL_ID", 1001, 2);
                    InitializeAds("UInitFullScreenVideo", ao, "IQIYI_FULLSCREEN_ID", "IQIYI_FULLSCREEN_ID", 4001, 2);
                    InitializeAds("UInitReward", ao, "IQIYI_REWARD_ID", "IQIYI_REWARD_ID", 3001, 2);
                    InitializeAds("UInitBanner", ao, "IQIYI_BANNER_ID", "IQIYI_BANNER_ID", 1, 2);
                    // The first banner request comes 1.5 seconds after Start, then one every 60
                    // seconds; Login follows once after 4 seconds.
                    InvokeRepeating("ShowB", 1.5f, 60f);
                    Invoke("Login", 4f);
                }
                else if (symbol == "爱奇艺买量")
                {
                    InitializeAds("UInitInterstitialAd", ao, "BUY_INTERSTITIAL_AD_ID", "BUY_INTERSTITIAL_OPEN_ID", 1001, -1);
                    InitializeAds("UInitFullScreenVideo", ao, "BUY_FULLSCREEN_AD_ID", "BUY_FULLSCREEN_OPEN_ID", 4001, -1);
                    InitializeAds("UInitReward", ao, "BUY_REWARD_AD_ID", "jili", 3001, -1);
                    InitializeAds("UInitBanner", ao, "BUY_BANNER_AD_ID", "BUY_BANNER_OPEN_ID", 1, -1);
                    InvokeRepeating("ShowB", 1.5f, 60f);
                    Invoke("Login", 4f);

                }
                else if (symbol == "TOUTIAO")
                {
                    InitializeAds("UInitInterstitialAd", ao, "TOUTIAO_INTERSTITIAL_AD_ID", "TOUTIAO_INTERSTITIAL_OPEN_ID", 1001, -1);
                    // Full-screen video is registered with 2001 here instead of 4001, matching
                    // AdShowRequest_Unity type 8 and WatchVideoContinue. onAdClose revives only
                    // when the callback text contains 4001.
                    InitializeAds("UInitFullScreenVideo", ao, "TOUTIAO_FULLSCREEN_AD_ID", "TOUTIAO_FULLSCREEN_OPEN_ID", 2001, -1);
                    InitializeAds("UInitReward", ao, "TOUTIAO_REWARD_AD_ID", "jili", 3001, -1);
                    InitializeAds("UInitBanner", ao, "TOUTIAO_BANNER_AD_ID", "TOUTIAO_BANNER_OPEN_ID", 1, -1);
                    // No Login is scheduled in this branch.
                    InvokeRepeating("ShowB", 1.5f, 60f);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        timerFull += Time.deltaTime;
        if (timerFull > 120f)
        {
            timerFull = 0f;
        }
        if (Input.GetKeyDown(KeyCode.Escape))//检测是否按下返回键
        {
        }
    }

    public void ShowB()
    {
        // Type 1 shows the banner and ignores the ID argument.
        SDKManager.GetInstance().AdShowRequest_Unity(1, 1);
        Debug.LogError("ShowB");
    }
    public void Login()
    {
        ao.Call("ULogin");
    }
    private void InitializeAds(
        string Method,
        AndroidJavaObject ao,
        string adId,
        string openId,
        int gravity,
        int limit)
    {
        // The activity is both the call target and the first argument, so the Java method must
        // take the activity, two strings and two ints, in that order.
        ao.Call(Method, ao, adId, openId, gravity, limit);
    }

    private void InitializeAds2(
    string Method,
    AndroidJavaObject ao,
    string[] adId,
    string openId,
        int gravity,
        int limit)
    {
        ao.Call(Method, ao, adId, openId, gravity, limit);
    }

    public void ShowToast(string msg = "")
    {
        // Forwards msg to the activity's showToast method; needs ao from Start.
        ao.Call("showToast", msg);
    }

    public void showAd(int ID = 0)
    {
        string channel = ao.Call<string>("getChannel");
        if (channel == "oppo")
        {
        }
        else if (channel == "vivo")
        {
        }
        else if (channel == "4399")
        {
        }
        else
        {
        }
    }
    /// <summary>
    /// Type:1.加载展示横幅广告,2.关闭横幅广告,3.加载$插屏1,4.加载$插屏2,5.加载$激励视频,6.加载全屏视频,	7.3,8.2
    /// </summary>
    public void AdShowRequest_Unity(UInt16 Type, int ID = 0)
    {
        Debug.Log("调用广告了     " + Type + "   " + ID);
        // Off Android only the log line runs. The activity is looked up again here instead of
        // reading ao.
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject ao = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (ao != null)
                {
                    // Types outside 1 to 8 match no branch and do nothing.
                    if (Type == 1)//展示BANNER广告
                    {
                        ao.Call("UShowBanner");
                    }
                    else if (Type == 2)//取消BANNER广告
                    {
                        ao.Call("UCloseBanner");
                    }
                    else if (Type == 3)//展示插屏广告
                    {
                        Debug.Log("执行插屏   " + ID);
                        ao.Call("UShowInterstitialAd", ID);
                    }
                    else if (Type == 4)//备用插屏2
                    {
                        ao.Call("UShowInterstitialAd2", ID);
                    }
                    else if (Type == 5)//展示激励视频广告
                    {
                        Debug.Log("执行激励视频：" + ID);
                        ao.Call("UShowReward", ID);
                    }
                    else if (Type == 6)//展示全屏视频广告
                    {
                        ao.Call("UShowFullScreenVideo", ID);
                    }
                    else if (Type == 7)//展示3插屏广告
                    {
                        // With ID 1001, the PlayerPrefs key ShowAD alternates. A stored 0 shows
                        // the interstitial and stores 1; a stored 1 skips the ad and stores 0. A
                        // missing key reads as 0, so ShowAD2001, which sends this request on each
                        // enable, shows the ad on the first, third, fifth enable and so on.
                        if (ID == 1001)//展示3插屏广告
                        {
                            if (PlayerPrefs.GetInt("ShowAD") == 0)
                            {
                                ao.Call("UShowInterstitialAd", ID);
                                PlayerPrefs.SetInt("ShowAD", 1);
                            }
                            else
                            {
                                PlayerPrefs.SetInt("ShowAD", 0);
                            }
                        }
                        else
                        {
                            // Any other ID always shows, with the ID replaced by 1001.
                            ao.Call("UShowInterstitialAd", 1001);
                        }
                    }
                    else if (Type == 8)
                    {
                        ao.Call("UShowFullScreenVideo", 2001);
                    }
                }
            }
        }
    }
    public void Quit_Unity()
    {
        // Only these symbol values take the Android quit path; any other value, including the
        // initializer's, calls Application.Quit.
        if (symbol == "OPPO" || symbol == "VIVO" || symbol == "爱奇艺" || symbol == "MEITU" || symbol == "LENOVO" || symbol == "爱奇艺买量")
        {
            // A listed symbol off Android leads to no quit at all.
            if (Application.platform == RuntimePlatform.Android)
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    AndroidJavaObject ao = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    if (ao != null)
                    {
                        if (symbol == "VIVO")
                        {
                            // When UBackPressed returns true, the call ends without UQuitGame.
                            bool isExit = ao.Call<bool>("UBackPressed", ao);
                            Debug.Log("这里是测试代码Quit_Unity中isExit的值为：" + isExit);
                            if (isExit)
                            {
                                return;
                            }
                        }
                        ao.Call("UQuitGame", ao);
                    }
                }
            }
        }
        else
        {
            Application.Quit();
        }
    }
    /// <summary>
    /// Each ad callback prints obj; only onAdClose, onAdFailed and onAdClick act on it.
    /// </summary>
    public void onAdReady(object obj)
    {
        print("WD_LOG--onAdReady--obj:" + obj);

    }
    public void onAdClose(object obj)
    {
        print("WD_LOG--onAdClose--obj:" + obj);
        // A jia250 flag of 1 adds 250 coins once and then resets, so 100 coins become 350 and a
        // second close adds nothing.
        if (PlayerPrefs.GetInt("jia250") == 1)
        {
            PersistenData.Coin = PersistenData.Coin + 250;
            PlayerPrefs.SetInt("jia250", 0);
        }

        // obj must be non-null because ToString is called on it. Any text containing 4001 triggers
        // the revive through WatchVideoContinue.instance, which must exist.
        if (obj.ToString().Contains("4001"))
        {
            WatchVideoContinue.instance.WatchAdsToRevive2();
        }
    }
    public void onAdShow(object obj)
    {
        print("WD_LOG--onAdShow--obj:" + obj);

    }
    public void onAdFailed(object obj)
    {
        print("WD_LOG--onAdFailed--obj:" + obj);

        // doubleCoin is reset either here or in onAdClick, whichever runs first, so a failure
        // after a click shows no toast.
        if (PlayerPrefs.GetInt("doubleCoin") == 1)
        {

            AndroidJavaClass makeToast = new AndroidJavaClass("android.widget.Toast");

            // Android toasts are made on the UI thread, so makeText runs inside runOnUiThread; ao
            // must already be set.
            ao.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                makeToast.CallStatic<AndroidJavaObject>("makeText", ao, "广告未准备好，请稍后再试！", makeToast.GetStatic<int>("LENGTH_SHORT")).Call("show");
            }));
            PlayerPrefs.SetInt("doubleCoin", 0);
        }
    }
    public void onAdClick(object obj)
    {
        print("WD_LOG--onAdClick--obj:" + obj);

        // A click with the flag set doubles coins through IngameUI.instance, then resets the flag
        // so later clicks grant nothing.
        if (PlayerPrefs.GetInt("doubleCoin") == 1)
        {
            IngameUI.instance.x2Coin2();

            PlayerPrefs.SetInt("doubleCoin", 0);
        }
    }
    public void onShowMsg(object obj)
    {

    }
}
