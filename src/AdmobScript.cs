/*
 * Keeps one persistent ad manager alive across scenes and drives Google Mobile Ads banners,
 * interstitials and rewarded video, with Unity Ads and Amazon as fallbacks. Start builds the
 * providers and starts a coroutine that fetches per-game chances and the ad mode from a server,
 * falling back to PlayerPrefs. SDK event handlers only set flags and counters. Update reads the
 * clock from those flags and retries failed loads on a timer. ShowAd and _ShowVideoOrAd choose
 * providers according to the static opAdMode.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using LitJson;

public partial class AdmobScript : MonoBehaviour 
{
    public delegate void CallbackFunc();
    public delegate void OnCloseAdCallback(bool bSuccess);

    /// <summary>
    /// Set by the static rewarded calls and invoked from OnRewarded and OnRewardedClosed; each new
    /// request overwrites them.
    /// </summary>
    public CallbackFunc onRewardFunc;
    public CallbackFunc onCloseFunc;

    private BannerView bannerView;
    private InterstitialAd interstitialAd;

    private RewardBasedVideoAd _rewardAd;

    private string appId = "YOUR_ADMOB_APP_ID";

    private string bannerId = "YOUR_BANNER_AD_UNIT_ID";
    private string interId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    private string _rewardId = "YOUR_REWARDED_AD_UNIT_ID";

    /// <summary>
    /// Static, so the remote chance fetch runs only once per process even if another instance
    /// reaches that part of Start.
    /// </summary>
    private static bool bStartGetAdBarChance = false;
    private bool isPaidVersion = false;

    public static int s_PlayCount = 0;

	public static AdmobScript Instance;

    /// <summary>
    /// Each provider uses a failure flag, an "update time" flag raised by its handlers, a timestamp
    /// that Update fills in, and a retry counter.
    /// </summary>
    private bool bFlushBanner = false;
    private bool bBannerUpdateTime = false;
    private float updateAdTime = 0f;
    private int bannerFlushTimes = 0;

    private bool bVideoLoadFailed = false;
    private bool bVideoUpdateTime = false;
    private float updateVideoAdTime = 0f;
    private int videoFlushTimes = 0;

    private bool bVideoClosed = false;
    private bool bVideoCloseUpdateTime = false;
    private float updateVideoTime = 0f;

    private bool bAdInterLoadFailed = false;
    private bool bAdInterUpdateTime = false;
    private float updateInterAdTime = 0;
    private int interFlushTimes = 0;

    /// <summary>
    /// Chances are percentages compared with Random.Range(0, 100) using &lt;=, so a value of 20
    /// shows on 21 of 100 rolls.
    /// </summary>
    public static int s_noAdCount = 3;
    private static int localAdBarChance = 20;
    private static int localAdInterChance = 85;

    //unity ad
    private OpUnityAds _unityAd;

    private OnCloseAdCallback closeCallback;

    //Amazon
    private AmazonAdScript amazonAd;

    private static OpAdMode opAdMode = OpAdMode.Admob;

    private static int interSwitchCount = 0;

	void Awake()
	{
		// Runs on every instance, including duplicates that Start then destroys.
		if (isPaidVersion)
		{
			Sys.SetPrefKeyValue ("isPaidVersion", "1", 0);
		}
	}
    // Use this for initialization
    void Start()
    {
		// A second copy, for example from reloading the scene, is destroyed so only the first
		// instance and its SDK subscriptions remain.
		if (Instance != null)
		{
            Destroy (this.gameObject);
            return;
		}

        Instance = this;
        DontDestroyOnLoad(this.gameObject);

        MobileAds.Initialize(appId);

        // Unity Ads and the Amazon child object live under this persistent object, so they survive
        // scene loads with it.
        _unityAd = this.gameObject.AddComponent<OpUnityAds>();

        GameObject objAmazon = new GameObject("Amazon");
        objAmazon.transform.parent = transform;
        objAmazon.transform.position = Vector3.zero;

        amazonAd = objAmazon.AddComponent<AmazonAdScript>();


        // The rewarded video object is a shared SDK singleton, so handlers are subscribed once
        // here by the surviving instance.
        _rewardAd = RewardBasedVideoAd.Instance;
        _rewardAd.OnAdLoaded += OnRewardedLoaded;
        _rewardAd.OnAdFailedToLoad += OnRewardedFailedToLoad;
        _rewardAd.OnAdOpening += OnRewardedOpening;
        _rewardAd.OnAdStarted += OnRewardedStarted;
        _rewardAd.OnAdRewarded += OnRewarded;
        _rewardAd.OnAdClosed += OnRewardedClosed;
        _rewardAd.OnAdLeavingApplication += OnRewardedLeavingApp;

		if (!bStartGetAdBarChance)
		{
            bStartGetAdBarChance = true;

			// A stored paid flag lowers both chances to 5, meaning 6 of 100 rolls, before the
			// server or PlayerPrefs can change them.
			if (PlayerPrefs.GetInt ("isPaidVersion", 0) != 0)
			{
                localAdBarChance = 5;
                localAdInterChance = 5;
			}
			StartCoroutine(GetAdBarChance());
		}

        // The banner is not loaded here; GetAdBarChance loads it once the chances are known.
        _LoadInterstitial();
        RefreshVideo();
    }

    /// <summary>
    /// Timestamps are taken here, one frame after a handler raises the matching flag, and the retry
    /// checks below compare against them.
    /// </summary>
    private void Update()
    {
        if (bBannerUpdateTime)
        {
            updateAdTime = Time.realtimeSinceStartup;
            bBannerUpdateTime = false;
        }

        if (bVideoUpdateTime)
        {
            updateVideoAdTime = Time.realtimeSinceStartup;
            bVideoUpdateTime = false;
        }

        if (bAdInterUpdateTime)
        {
            updateInterAdTime = Time.realtimeSinceStartup;
            bAdInterUpdateTime = false;
        }

        if (bVideoCloseUpdateTime)
        {
            bVideoCloseUpdateTime = false;
            updateVideoTime = Time.realtimeSinceStartup;
        }

        // A failed banner is retried 30 seconds later. Because the counter increments before the
        // check, retries stop once 11 consecutive failures have been counted.
        if (bFlushBanner && bannerFlushTimes <= 10 &&
            (Time.realtimeSinceStartup - updateAdTime >= 30f))
        {
            updateAdTime = Time.realtimeSinceStartup;
            bFlushBanner = false;
            _LoadBanner();
        }

        // The video is reloaded either on the same 30-second failure schedule or 10 seconds after
        // a rewarded video closes. RefreshVideo clears both flags, so each trigger fires once.
        if ((bVideoLoadFailed && videoFlushTimes <= 10 &&
            (Time.realtimeSinceStartup - updateVideoAdTime >= 30f)) ||
            (bVideoClosed && Time.realtimeSinceStartup - updateVideoTime >= 10f))
        {
            RefreshVideo();
        }

        // The failure flag is cleared before reloading, so a new failure event is needed to
        // schedule another retry.
        if (bAdInterLoadFailed && interFlushTimes <= 10 &&
            (Time.realtimeSinceStartup - updateInterAdTime >= 30f))
        {
            bAdInterLoadFailed = false;
            updateInterAdTime = Time.realtimeSinceStartup;
            _LoadInterstitial();
        }

        // Checked every frame, so the ad appears on the first frame after the deadline, and a
        // newer DelayedShowAd call replaces the pending time.
        if (bDelayedShowPending && Time.realtimeSinceStartup >= delayedShowTime)
        {
            bDelayedShowPending = false;
            ShowAd();
        }
    }

    public void HideBanner()
    {
        _DestroyBanner();
    }

    private void _DestroyBanner()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
            bannerView = null;
        }
    }

    public void ShowBanner()
    {
        _LoadBanner();
    }

    private void _LoadBanner()
    {
        _DestroyBanner();
        // Each load rolls again, so with the default 20 the banner exists after about 21 of 100
        // loads and otherwise stays destroyed.
        if (UnityEngine.Random.Range(0, 100) <= localAdBarChance)
        {
            bannerView = new BannerView(bannerId, AdSize.Banner, AdPosition.Top);
            bannerView.OnAdLoaded += OnBannerLoaded;
            bannerView.OnAdFailedToLoad += OnBannerFailedToLoad;
            bannerView.OnAdOpening += OnBannerOpening;
            bannerView.OnAdClosed += OnBannerClosed;
            bannerView.OnAdLeavingApplication += OnBannerLeavingApp;

            AdRequest request = new AdRequest.Builder().Build();
            bannerView.LoadAd(request);
        }
    }

    public void OnBannerLoaded(object sender, System.EventArgs args)
    {
        // Success clears the failure state and resets the retry budget to zero.
        bFlushBanner = false;
        bBannerUpdateTime = true;
        bannerFlushTimes = 0;
    }

    public void OnBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        bFlushBanner = true;
        bBannerUpdateTime = true;
        bannerFlushTimes++;
    }

    public void OnBannerOpening(object sender, System.EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    public void OnBannerClosed(object sender, System.EventArgs args)
    {
        print("HandleAdClosed event received");
    }

    public void OnBannerLeavingApp(object sender, System.EventArgs args)
    {
        _DestroyBanner();
    }

    private void _DestroyInterstitial()
    {
        if (interstitialAd != null)
        {
            interstitialAd.Destroy();
            interstitialAd = null;
        }
    }

    private void _LoadInterstitial()
    {
        _DestroyInterstitial();

        interstitialAd = new InterstitialAd(interId);
        interstitialAd.OnAdLoaded += OnInterstitialLoaded;
        interstitialAd.OnAdFailedToLoad += OnInterstitialFailedToLoad;
        interstitialAd.OnAdOpening += OnInterstitialOpening;
        interstitialAd.OnAdClosed += OnInterstitialClosed;
        interstitialAd.OnAdLeavingApplication += OnInterstitialLeavingApp;

        AdRequest request = new AdRequest.Builder().Build();
        interstitialAd.LoadAd(request);
    }

    /// <summary>
    /// Returns true whenever an interstitial is loaded, even when the chance roll skips showing it,
    /// which stops ShowAd from trying later providers.
    /// </summary>
    private bool _ShowInterstitial()
    {
        if (interstitialAd != null && interstitialAd.IsLoaded())
        {
            if (Random.Range(0, 100) <= localAdInterChance)
            {
                interstitialAd.Show();
            }
            return true;
        }

        // When nothing is loaded, a fresh load starts at once and the timed retry state is
        // cleared.
        bAdInterLoadFailed = false;
        _LoadInterstitial();
        return false;
    }

    private bool _ShowUnityAd()
    {
        if (_unityAd != null && _unityAd.IsVideoReady())
        {
            if (Random.Range(0, 100) <= localAdInterChance)
            {
                _unityAd.ShowVideoIfReady();
            }
            return true;
        }

        return false;
    }

    private bool _ShowAmazonAd()
    {
        if (amazonAd != null && amazonAd.IsAdVisible())
        {
            if (Random.Range(0, 100) <= localAdInterChance)
            {
                amazonAd.TriggerShowAd();
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// In Admob mode providers are tried in order: interstitial, Unity Ads, then Amazon. Each
    /// single-provider mode uses only its own provider, and any other mode value shows nothing.
    /// </summary>
    public void ShowAd()
    {
        if (opAdMode == OpAdMode.Admob)
        {
            if (_ShowInterstitial())
            {
                return;
            }

            if (_ShowUnityAd())
            {
                return;
            }

            if (_ShowAmazonAd())
            {
                return;
            }
        }
        else if (opAdMode == OpAdMode.AdmobOnly)
        {
            _ShowInterstitial();
        }
        else if (opAdMode == OpAdMode.UnityAdOnly)
        {
            _ShowUnityAd();
        }
        else if (opAdMode == OpAdMode.AmazonAd)
        {
            _ShowAmazonAd();
        }
    }

    private float delayedShowTime = 0f;
    private bool bDelayedShowPending = false;
    /// <summary>
    /// Only records a deadline; Update performs the show, so the object must stay active for it to
    /// happen.
    /// </summary>
    public void DelayedShowAd(float time)
    {
        bDelayedShowPending = true;
        delayedShowTime = Time.realtimeSinceStartup + time;
    }

    public void OnInterstitialLoaded(object sender, System.EventArgs args)
    {
        bAdInterLoadFailed = false;
        bAdInterUpdateTime = true;
        interFlushTimes = 0;
    }

    public void OnInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        bAdInterLoadFailed = true;
        bAdInterUpdateTime = true;
        interFlushTimes++;
    }

    public void OnInterstitialOpening(object sender, System.EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    public void OnInterstitialClosed(object sender, System.EventArgs args)
    {
        // A closed interstitial cannot be shown again, so a new one is requested right away.
        _LoadInterstitial();
    }

    public void OnInterstitialLeavingApp(object sender, System.EventArgs args)
    {
        _DestroyInterstitial();
    }

    /// <summary>
    /// Resets both retry triggers and their timestamps before requesting, which keeps Update from
    /// firing again during this load.
    /// </summary>
    private void RefreshVideo()
    {
        bVideoLoadFailed = false;
        updateVideoAdTime = Time.realtimeSinceStartup;
        bVideoClosed = false;
        updateVideoTime = Time.realtimeSinceStartup;

        AdRequest request = new AdRequest.Builder().Build();
        _rewardAd.LoadAd(request, _rewardId);
    }

    public void OnRewardedLoaded(object sender, System.EventArgs args)
    {
        bVideoLoadFailed = false;
        bVideoUpdateTime = true;
        videoFlushTimes = 0;
    }

    public void OnRewardedFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        bVideoLoadFailed = true;
        bVideoUpdateTime = true;
        videoFlushTimes++;
    }

    public void OnRewardedOpening(object sender, System.EventArgs args)
    {
        print("HandleRewardBasedVideoOpened event received");
    }

    public void OnRewardedStarted(object sender, System.EventArgs args)
    {
    }

    public void OnRewardedClosed(object sender, System.EventArgs args)
    {
        // The close handler runs before the reload is scheduled for 10 seconds later.
        if (onCloseFunc != null)
        {
            onCloseFunc();
        }
        bVideoClosed = true;
        bVideoCloseUpdateTime = true;
    }

    public void OnRewarded(object sender, Reward args)
    {
        if (onRewardFunc != null)
        {
            onRewardFunc();
        }
    }

    public void OnRewardedLeavingApp(object sender, System.EventArgs args)
    {
    }

    /// <summary>
    /// When no rewarded video is loaded, a load starts and false tells the caller to try another
    /// provider.
    /// </summary>
    private bool _ShowVideo()
    {
        if (_rewardAd != null && _rewardAd.IsLoaded())
        {
            _rewardAd.Show();
            return true;
        }

        RefreshVideo();
        return false;
    }
    private bool _ShowUnityRewardedVideo()
    {
        bool bSucess = false;

        if (_unityAd != null)
        {
            // The Unity result goes through closeCallback rather than onCloseFunc, with the
            // show-success value as its argument.
            bSucess = _unityAd.ShowRewardedVideo(delegate(bool bShowSucess, string msg) {
                if (closeCallback != null)
                {
                    closeCallback(bShowSucess);
                }
            });
        }

        return bSucess;
    }

    /// <summary>
    /// In Admob mode the Google rewarded video is tried first, then Unity. AmazonAd and unknown
    /// modes show nothing and return false.
    /// </summary>
    private bool _ShowVideoOrAd()
    {
        if (opAdMode == OpAdMode.Admob)
        {
            if (_ShowVideo())
            {
                return true;
            }

            if (_ShowUnityRewardedVideo())
            {
                return true;
            }

            return false;
        }
        else if (opAdMode == OpAdMode.AdmobOnly)
        {
            return _ShowVideo();
        }
        else if (opAdMode == OpAdMode.UnityAdOnly)
        {
            return _ShowUnityRewardedVideo();
        }

        return false;
    }

    private bool _HasVideo()
    {
        return (_rewardAd != null && _rewardAd.IsLoaded());
    }
    private bool _HasUnityVideo()
    {
        return (_unityAd != null && _unityAd.IsRewardedVideoReady());
    }
    /// <summary>
    /// Uses the same provider choice per mode as _ShowVideoOrAd, so a true result means that call
    /// has a video it can try.
    /// </summary>
    public bool IsAdReady()
    {
        if (opAdMode == OpAdMode.Admob)
        {
            return _HasVideo() || _HasUnityVideo();
        }
        else if (opAdMode == OpAdMode.AdmobOnly)
        {
            return _HasVideo();
        }
        else if (opAdMode == OpAdMode.UnityAdOnly)
        {
            return _HasUnityVideo();
        }

        return false;
    }
    /// <summary>
    /// In Admob mode, a missing Google video starts a reload, and the result then reflects only
    /// whether Unity has a video ready.
    /// </summary>
    public bool PrepareAd()
    {
        if (opAdMode == OpAdMode.Admob)
        {
            bool bHasVideoOrAd = _HasVideo();
            if (!bHasVideoOrAd)
            {
                RefreshVideo();
                bHasVideoOrAd = _HasUnityVideo();
            }
            return bHasVideoOrAd;
        }
        else if (opAdMode == OpAdMode.AdmobOnly)
        {
            bool bHasVideoOrAd = _HasVideo();
            if (!bHasVideoOrAd)
            {
                RefreshVideo();
            }
            return bHasVideoOrAd;
        }
        else if (opAdMode == OpAdMode.UnityAdOnly)
        {
            return _HasUnityVideo();
        }

        return false;
    }

    /// <summary>
    /// Asks the ad server for this game and version and expects JSON with code 0 and data holding
    /// showAdBar, showInterstitial, noAdCount and opAdMode.
    /// </summary>
    private IEnumerator GetAdBarChance()
    {
        string url = BrGlobals.AD_SERVER + "/ad/show.php?game=" + BrGlobals.GameTitle + "&ver=" + BrGlobals.version;
        WWW www = new WWW(url);

        yield return www;

        bool useLocal = false;
        // check for errors
        if (string.IsNullOrEmpty(www.error))
        {
            try
            {
                JsonData json = JsonMapper.ToObject(www.text);
                int code = (int)json["code"];
                if (code == 0)
                {
                    JsonData data = json["data"];
                    int showAdBar =  (int)data["showAdBar"];
                    int showInterstitial =  (int)data["showInterstitial"];
                    int noAdCount = (int)data["noAdCount"];
                    int nAdMode = (int)data["opAdMode"];
                    // A noAdCount of 0 forces the banner chance to 0, so _LoadBanner never creates
                    // a banner.
                    if (noAdCount == 0)
                    {
                        showAdBar = 0;
                    }

                    // The values are saved so the fallback below can restore them when a later
                    // fetch fails.
                    PlayerPrefs.SetInt("showAdBar", showAdBar);
                    PlayerPrefs.SetInt("showInterstitial", showInterstitial);
                    PlayerPrefs.SetInt("noAdCount", noAdCount);
                    PlayerPrefs.SetInt("opAdMode", nAdMode);

                    localAdBarChance = showAdBar;
                    localAdInterChance = showInterstitial;
                    s_noAdCount = noAdCount;
                    opAdMode = ((OpAdMode)nAdMode);
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
                useLocal = true;
            }


        }
        else
        {
            useLocal = true;
        }

        // On a network or parse error, the chances and noAdCount come from saved prefs, and
        // opAdMode keeps its current value. A nonzero code changes nothing.
        if (useLocal)
        {
            localAdBarChance = PlayerPrefs.GetInt("showAdBar", localAdBarChance);
            localAdInterChance = PlayerPrefs.GetInt("showInterstitial",localAdInterChance);
            s_noAdCount = PlayerPrefs.GetInt("noAdCount", s_noAdCount);
        }
        
		// Runs after every outcome, so the first banner always uses the final chance.
		_LoadBanner();
    }
}
