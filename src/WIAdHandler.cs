/*
 * Picks and shows ads from several networks through static methods and reports each result to one
 * pending callback. Start sets up every network and, after a delay, sets the ready flag that the
 * availability, show and cache paths check. ShowAd chooses the first ready provider for the
 * requested AdType and stores the caller's callback in onAdFinished. The matching network's finish
 * event then invokes it with an AdFinishedValues and resets it to a no-op. Cache outcomes for
 * Chartboost interstitials, AdColony and Vungle go out through the public cache events.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

public class WIAdHandler : ACEMonoSingleton<WIAdHandler>
{
    #region Fields
	
	private static string AD_COLONY_APP_ID = "YOUR_ADCOLONY_APP_ID";
	private static string[] AD_COLONY_ZONE_IDS = new string[]{"YOUR_ADCOLONY_ZONE_ID"};
	private static string AD_COLONY_APP_VERSION = "version:1.0,store:google";
	/// <summary>
	/// True from an interstitial cache request until Chartboost reports that the cache succeeded or
	/// failed.
	/// </summary>
	private static bool CHARTBOOST_IS_CACHING_AD = false;
	private static string CHARTBOOST_APP_ID = "YOUR_CHARTBOOST_APP_ID";
	private static string CHARTBOOST_APP_SIGNATURE = "YOUR_CHARTBOOST_APP_SIGNATURE";
	private static string VUNGLE_APP_ID = "YOUR_VUNGLE_APP_ID";
	private static string SUPERSONIC_APP_KEY = "YOUR_SUPERSONIC_APP_KEY";
	/// <summary>
	/// Set only by the Supersonic offerwall init success event. It is the whole availability test
	/// for the offerwall.
	/// </summary>
	private static bool m_SupersonicInitialized = false;
	/// <summary>
	/// Read by isAdAvailable, showAd and cacheAd. It is set once, in Start's delayed action, and
	/// never cleared.
	/// </summary>
	private static bool m_HasInitializedAdHandler = false;

    #endregion

    #region Events

    /// <summary>
    /// Holds only the callback of the most recent showAd call, so a second show before the first ad
    /// finishes replaces the earlier callback. Starting as a no-op lets the finish handlers invoke
    /// it before any ad has been shown.
    /// </summary>
    private static event Action<AdFinishedValues> onAdFinished = (a) => { };
    /// <summary>
    /// Raised by the Chartboost interstitial cache events, by AdColony availability changes and by
    /// Vungle's cached-ad event.
    /// </summary>
    public static event Action<AdProvider> onCacheInterstitialSuccess = (a) => { };
    public static event Action<AdProvider> onCacheInterstitialFailed = (a) => { };
	/// <summary>
	/// Raised once, from Start's delayed action, after the ready flag is set.
	/// </summary>
	public static event Action onAdFrameworksInitialized = () => { };

	#endregion

	#region Unity Methods

	// Kick start/Initialize our ad frameworks so they can play their promising ads!
    private void Start()
    {
		initAdColony();
		initChartboost();
		initVungle();
		initSupersonic();
		initAppGrade();

		// For the first second every availability check returns false and showAd and cacheAd do
		// nothing. After that a Chartboost rewarded video is requested for location "None", and
		// listeners are told that they can show and cache ads.
		ACETools.RunAfterDelay(()=>{
			m_HasInitializedAdHandler = true;
			Chartboost.cacheRewardedVideo("None");
			onAdFrameworksInitialized();
		}, 1f);
    }

	#endregion

	#region AdHandler Methods

	/// <summary>
	/// When no provider is ready, nothing is shown and the callback is never invoked. Call
	/// IsAdAvailable first if the caller needs to know.
	/// </summary>
	public static void ShowAd(AdType type, Action<AdFinishedValues> callback)
	{
		showAd(getAvailableAdProvider(type), callback);
	}
	
	public static bool IsAdAvailable(AdType type)
	{
		return getAvailableAdProvider(type) != AdProvider.None;
	}

	/// <summary>
	/// Checks providers in a fixed order for each type and returns the first ready one. For Video,
	/// with AppGrade not ready but a Chartboost rewarded video cached, ChartboostVideo wins even if
	/// AdColony and Vungle are also ready. Nothing ready, or an unmatched type, yields None.
	/// </summary>
	private static AdProvider getAvailableAdProvider(AdType type)
	{
		if (type == AdType.Interstitial)
		{
			if (isAdAvailable(AdProvider.ChartboostInterstitial))
			{
				return AdProvider.ChartboostInterstitial;
			}
		}
		else if (type == AdType.Video)
		{
            // AppGrade (rewarded) has top priority!
			if (isAdAvailable(AdProvider.AppGradeVideo))
			{
				return AdProvider.AppGradeVideo;
			}
			if (isAdAvailable(AdProvider.ChartboostVideo))
			{
				return AdProvider.ChartboostVideo;
			}
			if (isAdAvailable(AdProvider.AdColony))
			{
				return AdProvider.AdColony;
			}
			if (isAdAvailable(AdProvider.Vungle))
			{
				return AdProvider.Vungle;
			}
		}
		else if (type == AdType.Offerwall)
		{
			if (isAdAvailable(AdProvider.SupersonicOfferwall))
			{
				return AdProvider.SupersonicOfferwall;
			}
		}

		return AdProvider.None;
	}

	#endregion

	#region Specific AdHandler provider methods

	/// <summary>
	/// Prepares the onAdFinished callback and, based on the given AdProvider, shows the ad.
	/// </summary>
	/// <param name="provider">Provider.</param>
	/// <param name="callback">Callback.</param>
	public static void showAd(AdProvider provider, Action<AdFinishedValues> callback)
	{
		// Returning here leaves the previously stored onAdFinished in place.
		if(!m_HasInitializedAdHandler || provider == AdProvider.None) return;

		// A null callback becomes a no-op, so the finish handlers can always invoke onAdFinished.
		if (callback != null)
		{
			onAdFinished = callback;
		}
		else
		{
			onAdFinished = (a) => { };
		}

		// Tops up the Chartboost rewarded video cache before every show, whichever provider is
		// used.
		if(!Chartboost.hasCachedRewardedVideo("None"))
		{
			Chartboost.cacheRewardedVideo("None");
		}

		switch (provider)
		{
			case AdProvider.AppGradeVideo:
				AppGradeServices.ShowRewardedVideo();
				break;

			case AdProvider.ChartboostVideo:
				Chartboost.showRewardedVideo("None");
				// Requests the next rewarded video right after showing one, so a later call can
				// find one cached.
				Chartboost.cacheRewardedVideo("None");
			break;

			case AdProvider.AdColony:
				AdColony.ShowVideoAd();
			break;

			case AdProvider.ChartboostInterstitial:
				Chartboost.showInterstitial("None");
			break;

			case AdProvider.Vungle:
				Vungle.playAd(false, string.Empty, 6);
			break;

			case AdProvider.SupersonicOfferwall:
				// Offerwall credits arrive later through
				// SupersonicEvents_onOfferwallAdCreditedEvent, which passes the credit count to
				// the callback.
				Supersonic.Agent.showOfferwall();
			break;
		}
	}
	
	/// <summary>
	/// Returns false for every provider until the ready flag is set. None and any provider without
	/// a case also give false.
	/// </summary>
	private static bool isAdAvailable(AdProvider provider)
	{
		if(!m_HasInitializedAdHandler)
		{
			return false;
		}
		
		switch (provider)
		{
			case AdProvider.AppGradeVideo:
				return AppGradeServices.IsReadyRewardedVideo();

			case AdProvider.ChartboostVideo:
				return Chartboost.hasCachedRewardedVideo("None");

			case AdProvider.AdColony:
				// Only the first configured zone is checked, although every zone is passed to
				// AdColony.Configure.
				return AdColony.IsVideoAvailable(AD_COLONY_ZONE_IDS[0]);

			case AdProvider.ChartboostInterstitial:
				return Chartboost.hasCachedInterstitial("None");

			case AdProvider.Vungle:
				return Vungle.isAdvertAvailable();

			case AdProvider.SupersonicOfferwall:
				return m_SupersonicInitialized;
		}
		return false;
	}
	
	public static void CacheAds()
	{
		cacheAd(AdProvider.AppGradeVideo);
		cacheAd(AdProvider.ChartboostVideo);
		cacheAd(AdProvider.ChartboostInterstitial);
		cacheAd(AdProvider.AdColony);
		cacheAd(AdProvider.Vungle);
	}
	
	private static void cacheAd(AdProvider provider)
	{
		if(!m_HasInitializedAdHandler)
		{
			return;
		}

		switch (provider)
		{
			case AdProvider.AppGradeVideo:
				AppGradeServices.CacheRewardedVideo();
				break;
				
			case AdProvider.ChartboostVideo:
				Chartboost.cacheRewardedVideo("None");
			break;
			
			case AdProvider.ChartboostInterstitial:
				// Skips the request while one is pending or an interstitial is already cached.
				if (!CHARTBOOST_IS_CACHING_AD && !Chartboost.hasCachedInterstitial("None"))
				{
					CHARTBOOST_IS_CACHING_AD = true;
					Chartboost.cacheInterstitial("None");
				}
			break;
		}
	}

	#endregion

	#region Ad Framework Inits

	private static void initAdColony()
	{
		Debug.Log("Initializing AdColony...");
		AdColony.Configure(AD_COLONY_APP_VERSION, AD_COLONY_APP_ID, AD_COLONY_ZONE_IDS);
		AdColony.OnVideoFinished += AdColony_onAdFinish;
		AdColony.OnAdAvailabilityChange += AdColony_onAdAvailabilityChange;
	}
	
	private static void initChartboost()
	{
		Debug.Log("Initializing Chartboost...");
		Chartboost.init(CHARTBOOST_APP_ID, CHARTBOOST_APP_SIGNATURE, CHARTBOOST_APP_ID, CHARTBOOST_APP_SIGNATURE, true);
		Chartboost.didFinishInterstitialEvent += Chartboost_onAdFinish;
		Chartboost.didFinishRewardedVideoEvent += Chartboost_didFinishRewardedVideoEvent;
		Chartboost.didCacheInterstitialEvent += Chartboost_didCacheInterstitialEvent;
		Chartboost.didFailToCacheInterstitialEvent += Chartboost_didFailToCacheInterstitialEvent;
		Chartboost.didCacheRewardedVideoEvent += Chartboost_didCacheRewardedVideoEvent;
		Chartboost.didFailToLoadRewardedVideoEvent += Chartboost_didFailToLoadRewardedVideoEvent;

		ChartboostAndroid.setImpressionsUseActivities(true);
	}

	private static void initVungle()
	{
		Debug.Log("Initializing Vungle...");
		Vungle.init(VUNGLE_APP_ID, VUNGLE_APP_ID);
		Vungle.onAdViewedEvent += Vungle_onAdFinish;
		Vungle.onCachedAdAvailableEvent += Vungle_onCachedAdAvailableEvent;
	}

	private static void initSupersonic()
	{
		Supersonic.Agent.start();
		Supersonic.Agent.initOfferwall(SUPERSONIC_APP_KEY, SystemInfo.deviceUniqueIdentifier);
		SupersonicConfig.Instance.setClientSideCallbacks(true);
		SupersonicEvents.onOfferwallInitSuccessEvent += SupersonicEvents_onOfferwallInitSuccessEvent;
		SupersonicEvents.onOfferwallAdCreditedEvent += SupersonicEvents_onOfferwallAdCreditedEvent;
	}

	private static void initAppGrade()
	{
		AppGradeServices.RewardedVideoResult += AppGradeServices_RewardedVideoResult;
		// Starts caching an AppGrade rewarded video at once, before the ready flag lets cacheAd
		// run.
		AppGradeServices.CacheRewardedVideo();
	}

	#endregion

	#region Ad Callback Methods

	/// <summary>
	/// Invoked when a video has been shown/watched.
	/// </summary>
	/// <param name="amount">Amount.</param>
	/// <param name="placement">Placement.</param>
	private static void AppGradeServices_RewardedVideoResult(int amount, string placement)
	{
		Debug.Log("ABC: User just watched an AppGrade video. Amount: " + amount + ", placement: " + placement);
		// Every AppGrade result counts as reward-eligible. The amount and placement are only
		// logged, so RewardAmount stays at its default.
		bool adRewardEligible = true;

		if (onAdFinished != null)
		{
			onAdFinished(new AdFinishedValues(adRewardEligible));
		}

		resetCallback();
	}

	/// <summary>
	/// Supersonic_onOfferwallAdCreditedEvent the specified dict. Read reward credits here.
	/// </summary>
	/// <param name="dict">Dict.</param>
	private static void SupersonicEvents_onOfferwallAdCreditedEvent(Dictionary<string,object> dict)
	{
		try
		{
			// Credits are read as a string and parsed; for example, "25" gives RewardAmount 25. If
			// the value is not a string or not an int, the callback is skipped, the error is
			// logged and the callback is still reset.
			string rewardString = dict["credits"] as string;
			
			if (onAdFinished != null)
			{
				onAdFinished(new AdFinishedValues(true, int.Parse(rewardString)));
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Couldn't parse 'dict[\"credits\"]', it was: " + dict["credits"] + ". Error: " + e.Message);
		}

		resetCallback();
	}

	private static void SupersonicEvents_onOfferwallInitSuccessEvent()
	{
		m_SupersonicInitialized = true;
	}

	private static void Chartboost_didFinishRewardedVideoEvent(string arg1, string arg2)
	{
		if (onAdFinished != null)
		{
			// Any finished Chartboost rewarded video counts as eligible, with no amount.
			onAdFinished(new AdFinishedValues(true));
		}

		resetCallback();
	}

	private static void Chartboost_didFailToLoadRewardedVideoEvent(string arg1, string arg2)
	{
		Debug.Log("Chartboost_didFailToLoadRewardedVideoEvent: " + arg1 + ", " + arg2);
	}

	private static void Chartboost_didCacheRewardedVideoEvent(string obj)
	{
		Debug.Log("Chartboost_didCacheRewardedVideoEvent: " + obj);
	}

	private static void Chartboost_didFailToCacheInterstitialEvent(string location, string somethingUndocumented)
	{
		// Clears the pending flag on either outcome, so a later cacheAd call can request again.
		CHARTBOOST_IS_CACHING_AD = false;
		onCacheInterstitialFailed(AdProvider.ChartboostInterstitial);
	}

	private static void Chartboost_didCacheInterstitialEvent(string location)
	{
		CHARTBOOST_IS_CACHING_AD = false;
		onCacheInterstitialSuccess(AdProvider.ChartboostInterstitial);
	}

	private static void AdColony_onAdFinish(bool adShown)
	{
		if (onAdFinished != null)
		{
			// Whether the video was shown decides reward eligibility directly.
			onAdFinished(new AdFinishedValues(adShown));
		}
		
		resetCallback();
	}

	private static void AdColony_onAdAvailabilityChange(bool isAvailable, string zone_id)
	{
		// zone_id is ignored. Availability is reported through the interstitial cache events, even
		// though AdColony is chosen here as a video provider.
		if (isAvailable)
		{
			onCacheInterstitialSuccess(AdProvider.AdColony);
		}
		else
		{
			onCacheInterstitialFailed(AdProvider.AdColony);
		}
	}

	/// <summary>
	/// Chartboost_onAdFinish that is invoked when showing an InterstitialAd
	/// </summary>
	/// <param name="location">Location.</param>
	/// <param name="reason">Reason.</param>
	private static void Chartboost_onAdFinish(string location, string reason)
	{
		// Only "click" and "close" end the ad; any other reason leaves the callback pending. A
		// click yields eligible true and a close yields false.
		bool didTapCallToActionButton = reason == "click";
		if (didTapCallToActionButton || reason == "close")
		{
			if (onAdFinished != null)
			{
				onAdFinished(new AdFinishedValues(didTapCallToActionButton));
			}
			
			resetCallback();
		}
	}

	/// <summary>
	/// Vungle_onAdFinish
	/// </summary>
	/// <param name="timeWatched">Time watched.</param>
	/// <param name="totalDuration">Total duration.</param>
	private static void Vungle_onAdFinish(double timeWatched, double totalDuration)
	{
        // After watching 80% of the Ad, reward the player
		bool eligibleForReward = timeWatched >= (totalDuration * 0.8f);

		// The callback runs whether or not the threshold is met. For a 30 s ad, 25 s watched gives
		// IsRewardEligible true and 20 s gives false.
		if (onAdFinished != null)
		{
			onAdFinished(new AdFinishedValues(eligibleForReward));
		}
		
		resetCallback();
	}

	private static void Vungle_onCachedAdAvailableEvent()
	{
		// Vungle cache success is reported through the interstitial cache success event, like
		// AdColony.
		onCacheInterstitialSuccess(AdProvider.Vungle);
	}

	private static void resetCallback()
	{
		// Called after every delivery of onAdFinished, so a stored callback runs at most once.
		// Later finish events from any network reach the no-op.
		onAdFinished = (a) => { };
	}

    /// <summary>
    /// Using the AdFinishedValues object to pass reward eligibility and score rewarding the player
    /// can have with the call site.
    /// </summary>
    public struct AdFinishedValues
    {
        public bool IsRewardEligible;
        /// <summary>
        /// Only the Supersonic offerwall handler passes an amount; every other handler leaves the
        /// default.
        /// </summary>
        public int RewardAmount;

        /// <summary>
        /// Initialises a new instance of the AdFinishedValues struct.
        /// </summary>
        /// <param name="isRewardEligible">If set to <c>true</c> player can get rewarded.</param>
        /// <param name="rewardAmount">Reward amount, if not set, defaults to '-1' (which means no reward for the player).</param>
        public AdFinishedValues(bool isRewardEligible, int rewardAmount = -1)
        {
            IsRewardEligible = isRewardEligible;
            RewardAmount = rewardAmount;
        }
    }

	/// <summary>
	/// Each type has its own provider order in getAvailableAdProvider: Interstitial uses Chartboost
	/// only, Offerwall uses Supersonic only, and Video tries four networks.
	/// </summary>
	public enum AdType
	{
        /// <summary>
        /// Typically will not reward score/coins.
        /// </summary>
		Interstitial,
        /// <summary>
        /// Typically will reward score/coins when watched entirely.
        /// </summary>
		Video,
        /// <summary>
        /// This can be a landingpage/shop with other offers such as apps, or selling in-app-things for real money.
        /// </summary>
		Offerwall
	}

	public enum AdProvider
	{
		/// <summary>
		/// Means no provider is ready. showAd ignores it, and isAdAvailable returns false for it.
		/// </summary>
		None,
		ChartboostInterstitial,
		ChartboostVideo,
		AdColony,
		Vungle,
		SupersonicOfferwall,
        AppGradeVideo
	}

    #endregion
}
