using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main Ad Manager is in charge of implementing the logic of when and how
/// to call the real ad implementations. So it is a layer independent of the
/// ad provider library used
/// </summary>
public class AdManager : MonoSingleton<AdManager>
{
    /// <summary>
    /// Enum that defines the providers supported and the number to use in the
    /// config
    /// </summary>
    public enum AdProvider
    {
        FLURRY = 1,
        CHARBOOST = 2,
        TAPJOY = 3
    }

    /// <summary>
    /// Class to represent information about an ad
    /// </summary>
    public class AdShow
    {
        public string id;
        public string provider;
        public string category;
        public bool immediate;
        public int timestamp;
        public int delay;
    }

    private delegate void ExecFunc();
    public delegate void EveryplayVideoCallback(bool skip, string video_key);

    private EveryplayVideoCallback _everyPlayVideoCallback;

    public EveryplayVideoCallback EPVideoCallback
    {
        get
        {
            return _everyPlayVideoCallback;
        }
        set
        {
            _everyPlayVideoCallback = value;
        }
    }

    /// <summary>
    /// Space code that spaceEnabled always accepts, even while DisableAds is set.
    /// </summary>
    private const string DynamicSpaceName = "video";
    private Dictionary<string, AdShow> _showAds;
    private Queue<AdShow> _adQueue;
    private bool _managerInitialized;
    private bool _tapjoyFullAvail;

    /// <summary>
    /// Static information that indicates if Ad managers can be used
    /// </summary>
    public static bool Ready = false;

    public static string TapJoyID = string.Empty;
    public static string TapJoySecret = string.Empty;
    public static string ChartBoostId = string.Empty;
    public static string ChartBoostSecret = string.Empty;
    
    /// <summary>
    /// provider to use in the case the configuration of the provider does not
    /// indicate any.
    /// </summary>
    public static string DefaultAdProvider = string.Empty;

    private bool _disabled;

    public bool DisableAds
    {
        get
        {
            return _disabled;
        }
        set
        {
            _disabled = value;
        }
    }

    public void Poke()
    {
    }

    /// <summary>
    /// Initializes the ad providers and registers their callbacks.
    /// </summary>
    private void DoInit()
    {
        ChartBoostWrapper.Init(ChartBoostId, ChartBoostSecret, true);

        // Attaches the current thread to the JVM before the native plugin calls below.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJNI.AttachCurrentThread();
        }

        TapjoyPlugin.RequestTapjoyConnect(TapJoyID, TapJoySecret);

        TapjoyPlugin.getFullScreenAdFailed += TJFullscreenFailed;
        TapjoyPlugin.getFullScreenAdSucceeded += TJFullscreenOK;

        TapjoyPlugin.viewClosed += TJViewClosed;
        // First full-screen request at startup, so _tapjoyFullAvail can become true before any ad
        // is asked for.
        TapjoyPlugin.GetFullScreenAd();
        

        ChartboostAndroidManager.didFinishInterstitialEvent += spaceDidDismissEvent;

        ChartboostAndroidManager.didFailToCacheInterstitialEvent += spaceDidFailToReceiveAdEvent;

        ChartboostAndroidManager.didFailToCacheMoreAppsEvent += spaceDidFailToReceiveAdEventVoid;
        ChartboostAndroidManager.didFinishMoreAppsEvent += spaceDidDismissEvent;

        // On Kindle no delegates are registered with ApplifierImpactMobile.
        if (!BALF_Settings.Instance.IsKindle)
        {
            //EveryPlay callbacks
            ApplifierImpactMobile.setCampaignsAvailableDelegate(ApplifierCampaignAvailable);
            ApplifierImpactMobile.setCampaignsFetchFailedDelegate(ApplifierCampaignFetchFailed);
            ApplifierImpactMobile.setOpenDelegate(ApplifierAdOpen);
            ApplifierImpactMobile.setCloseDelegate(ApplifierAdClose);
            ApplifierImpactMobile.setDefaultRewardItemAsRewardItem();
        }
    }

    /// <summary>
    /// Initializes the manager instance
    /// </summary>
    public override void Init()
    {
        // Guards against a second AdFetcher coroutine and against replacing queues that already
        // hold ads.
        if (!_managerInitialized)
        {
            _managerInitialized = true;
            base.Init();
            // Must run before the coroutine starts, because AdFetcher reads _adQueue. QueueAd
            // before Init hits a null queue.
            LoadSavedAds();
            StartCoroutine(AdFetcher());
        }
    }

    private void LoadSavedAds()
    {
        _showAds = new Dictionary<string, AdShow>();
        _adQueue = new Queue<AdShow>();
    }

    private void SaveAds()
    {

    }

    void OnApplicationQuit()
    {
        SaveAds();
    }
	
	/// <summary>
	/// Comprueba si las ventanas de publicidad están habilitadas
	/// </summary>
	/// <param name="code">Identificador de la ventana</param>
	/// <returns>True si las ventanas de publicidad están habilitadas para el identificador dado</returns>
	private bool spaceEnabled(string code)
	{
        // code must be non-null, because CompareTo is called on it before the empty check. The
        // "video" space ignores DisableAds.
        if (code.CompareTo(DynamicSpaceName) == 0)
            return true;
		return !(_disabled || string.IsNullOrEmpty(code));
	}
	
	/// <summary>
	/// This method sets the user id for all the provider which accepts it
	/// </summary>
	/// <param name="userid">The user id for which configure the ad provider</param>
	public void SetUserId(string userid)
	{
		TapjoyPlugin.SetUserID(userid);
	}

    /// <summary>
    /// Adds an Ad element to the queue to be shown 
    /// </summary>
    /// <param name="code">The name of the space to fetch</param>
    /// <param name="category">The category of the space to fetch</param> 
    /// <param name="provider">The provider of the space to fetch</param> 
    /// <param name="immediate">Just fetch the ad or fetch and show it?</param>
    /// <param name="timestamp">Unix timestamp for queued ads</param>
    /// <param name="delay">Delay to apply</param>
    public void QueueAd(string code, string category, string provider, bool immediate, int timestamp, int delay)
    {
        // The default provider is resolved when the ad is queued, not when AdFetcher later fetches
        // it.
        if (string.IsNullOrEmpty(provider))
        {
            provider = DefaultAdProvider;
        }
        AdShow ad = new AdShow
        {
            id = code,
            category = category,
            provider = provider,
            immediate = immediate,
            timestamp = timestamp,
            delay = delay
        };
        // Nothing is fetched here. AdFetcher drains the queue only after Ready is set and DoInit
        // has run.
        _adQueue.Enqueue(ad);
    }

    private void FetchAd(string code, string category, string provider, bool immediate, int timestamp, int delay)
    {
        if (string.IsNullOrEmpty(provider))
        {
            provider = DefaultAdProvider;
        }

        if (spaceEnabled(code))
        {
            // Immediate ads are never stored in _showAds, so IsReady and CheckAndShow never see
            // them.
            if (immediate)
            {
                FetchShowAdInternal(code, category, provider, delay);
            }
            else
            {
                AdShow show = new AdShow
                {
                    id = code,
                    category = category,
                    provider = provider,
                    immediate = immediate,
                    timestamp = timestamp,
                    delay = delay
                };
                FetchAdInternal(code, category, provider);
                // A later non-immediate fetch for the same code replaces the pending entry.
                _showAds[code] = show;
            }
        }
    }

    /// <summary>
    /// Logic to know if a given space identifier is ready to be shown.
    /// </summary>
    /// <param name="code">Space identifier to check</param>
    /// <returns>
    /// True if the space can be shown
    /// </returns>
    public bool IsReady(string code)
    {
        if (spaceEnabled(code) && _showAds != null)
        {
            bool prepared = _showAds.ContainsKey(code);
            if (prepared)
            {
                AdShow show = _showAds[code];
                // The provider is lower-cased but not trimmed. Unknown providers fall through to
                // false.
                switch (show.provider.ToLower())
                {
                    case "chartboost":
                        return ChartBoostWrapper.AdReady(code);
                    case "everyplay":
						return ApplifierImpactMobile.canShowCampaigns() && ApplifierImpactMobile.canShowImpact();
                    case "tapjoy":
                        // Tapjoy readiness is a single flag shared by every space code.
                        return _tapjoyFullAvail;
                }
            }

        }
       return false;
    }

    public AdShow GetAd(string code)
    {
        AdShow show = null;
        // Requires Init to have run. Returns null for a code with no pending entry.
        _showAds.TryGetValue(code, out show);
        return show;
    }

    /// <summary>
    /// Performs a show action if the space is prepared
    /// </summary>
    /// <param name="code">Identificador de la ventana de publicidad</param>
    public void CheckAndShow(string code)
    {
        if (spaceEnabled(code))
        {
            AdShow show = null;

            if (_showAds != null && _showAds.TryGetValue(code, out show))
            {
                // The provider's own readiness is checked later, inside the delayed callback. The
                // entry is removed whether or not an ad actually appears.
                ShowAdInternal(show.id, show.category, show.provider, show.delay);
                _showAds.Remove(code);
            }
        }
    }

	/// <summary>
	/// Performs a fetch action and then show without checking 
	/// </summary>
	/// <param name="code">The name of the space to fetch</param>
	/// <param name="category">The category of the space to fetch</param> 
	/// <param name="provider">The provider of the space to fetch</param> 
    /// <param name="timestamp">Unix timestamp for queued ads</param>
    /// <param name="delay">Delay to apply</param>
    public void FetchAndShow(string code, string category, string provider = "", int timestamp = 0, int delay = 0)
	{
        FetchAd(code, category, provider, true, timestamp, delay);
	}
    
    private void FetchShowAdInternal(string code, string category, string provider, int delay)
    {
        // Without configured APIs nothing is fetched or shown. ShowAdInternal has no such check.
        if (Config.APIs == null)
        {
            PRINOTRADebug.LogWarning("FetchShowAddInternal: No defined APIs!");
            return;
        }
        switch (provider.Trim().ToLower())
        {
            case "chartboost":
                // delay is in milliseconds, and each callback captures the code for its analytics
                // event.
                StartCoroutine(ExecDelayed(delay, () =>
                {
                    ChartBoostWrapper.ShowAd(code);
					GA.API.Design.NewEvent("Publicidad:" + code + ":ChartBoost");

                }));
                break;
            case "everyplay":
                StartCoroutine(ExecDelayed(delay, () =>
                {
                    ApplifierImpactMobile.showImpact();
					GA.API.Design.NewEvent("Publicidad:" + code + ":EveryDay");

                }));
                break;
            case "tapjoy":
                StartCoroutine(ExecDelayed(delay, () =>
                {
                    TapjoyPlugin.ShowFullScreenAd();
					GA.API.Design.NewEvent("Publicidad:" + code + ":TapJoy");
                    
                }));
                break;
            default:
                PRINOTRADebug.LogWarning("AdManager:FetchShowAdInternal: provider not supported :" + provider);
                break;
        }
    }
    
    private void FetchAdInternal(string code, string category, string provider)
    {
        if (Config.APIs == null)
        {
            PRINOTRADebug.LogWarning("FetchShowAddInternal: No defined APIs!");
            return;
        }
        switch (provider.Trim().ToLower())
        {
            case "chartboost":
                ChartBoostWrapper.FetchAd(code);
                break;
            case "everyplay":
                //Everyplay adnetwork does not need any fetch, just ask
                break;
            case "tapjoy":
                
                // Only requests a new full-screen ad when none is cached. TJFullscreenOK sets the
                // flag once one arrives.
                if(!_tapjoyFullAvail)
                {
                  TapjoyPlugin.GetFullScreenAd();
                }
                break;
            default:
                Debug.LogWarning("AdManager:FetchAdInternal: provider not supported :"+ provider);
                break;
        }
    }

    private void ShowAdInternal(string code, string category, string provider, int delay)
    {
        switch (provider.Trim().ToLower())
        {
            case "chartboost":
                StartCoroutine(ExecDelayed(delay, () =>
                {
                    // When the space is not ready, a warning and a failure event are recorded, and
                    // nothing is shown.
                    if (!ChartBoostWrapper.AdReady(code))
                    {
                        PRINOTRADebug.LogWarning("ShowAdInternal:Chartboost: Ad is not ready for space, will force show" + code);
						GA.API.Design.NewEvent("FalloPublicidad:" + code + ":ChartBoost");
                    }
                    else
                    {
                        ChartBoostWrapper.ShowAd(code);
						GA.API.Design.NewEvent("Publicidad:" + code + ":ChartBoost");
                    }
                }));
                break;
            case "everyplay":
                StartCoroutine(ExecDelayed(delay, () =>
                {
                    if (ApplifierImpactMobile.canShowImpact())
                    {
                        ApplifierImpactMobile.showImpact();
						GA.API.Design.NewEvent("Publicidad:" + code + ":EveryPlay");
                    }
                    else
                    {
                        PRINOTRADebug.LogWarning("ShowAdInternal:EveryPlay: Ad is not ready for code " +code);
						GA.API.Design.NewEvent("FalloPublicidad:" + code + ":EveryPlay");
                    }
                }));
                break;
            case "tapjoy":
                StartCoroutine(ExecDelayed(delay, () =>
                {
                    if(_tapjoyFullAvail)
                    {
                      TapjoyPlugin.ShowFullScreenAd();
                      
					  GA.API.Design.NewEvent("Publicidad:" + code + ":TapJoy");
                    }
                    else
                    {
						GA.API.Design.NewEvent("FalloPublicidad:" + code + ":TapJoy");
                        PRINOTRADebug.LogWarning("ShowAdInternal:TapJoy: Ad is not ready for code " + code);
                        // Requests a fresh ad so a later show for this provider can succeed.
                        TapjoyPlugin.GetFullScreenAd();

                    }
                }));
                break;
            default:
                PRINOTRADebug.LogWarning("AdManager:ShowAdInternal: provider not supported :" + provider);
                break;
        }
    }

    public void spaceDidDismissEvent(string space)
    {
    }
    public void spaceWillLeaveApplicationEvent(string space)
    {
    }
    public void spaceDidFailToRenderEvent(string space)
    {
        Debug.LogWarning("AdManager: Render Failed");
    }
    public void spaceDidFailToReceiveAdEvent(string space)
    {
        Debug.LogWarning("AdManager: Download Failed "+ space);
    }
    public void spaceDidFailToReceiveAdEventVoid()
    {
        Debug.LogWarning("AdManager: Download Failed");
    }

    public void spaceDidReceiveAdEvent(string space)
    {
    }

    #region ApplifierAds callbacks

    private void ApplifierCampaignAvailable()
    {
    }

    private void ApplifierCampaignFetchFailed()
    {
        Debug.LogWarning("EveryPlay: fetch failed");
    }

    private void ApplifierAdOpen()
    {
    }

    private void ApplifierAdClose()
    {
    }

	#endregion
	    #region TapJoy callbacks

    private void TJFullscreenFailed()
    {
        // The full-screen availability flag is kept only by these two callbacks and read by
        // IsReady and ShowAdInternal.
        _tapjoyFullAvail = false;
    }

    private void TJFullscreenOK()
    {
        _tapjoyFullAvail = true;
    }

    private void TJViewClosed(TapjoyViewType type)
    {
        if(type == TapjoyViewType.FULL_SCREEN_AD)
        {
            // After a full-screen ad closes, the next one is prefetched.
            TapjoyPlugin.GetFullScreenAd();
        }
    }
		#endregion

    #region Ad Fetcher Coroutine

    private IEnumerator AdFetcher()
    {
        // Polls every frame until Ready is set, so the static provider ids are in place before
        // DoInit uses them.
        while (!Ready)
        {
            yield return new WaitForEndOfFrame();
        }
        DoInit();
        while (true)
        {
            // Once an ad is dequeued the loop does not yield, so everything queued is fetched
            // within the same frame.
            while (_adQueue.Count == 0)
            {
                yield return new WaitForEndOfFrame();
            }
            AdShow ad = _adQueue.Dequeue();
            FetchAd(
                ad.id,
                ad.category,
                ad.provider,
                ad.immediate,
                ad.timestamp,
                ad.delay);
        }
    }

    private IEnumerator ExecDelayed(int msecs, ExecFunc func)
    {
        // A delay of 0 runs func synchronously inside StartCoroutine. For example, 1500 waits 1.5
        // s.
        if (msecs != 0)
        {
            yield return new WaitForSeconds(msecs / 1000.0f);
        }
        if (func != null)
        {
            func();
        }
    }

    #endregion
}
