// Stand-in for the Prime31 Chartboost plugin (Prime31.Chartboost, Prime31.ChartboostAndroid): caching an ad makes it available
// at once and raises its cached event (the failed event while offline); showing it plays it through and raises its finished event.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class Chartboost
	{
		public static event Action<string> didCacheInterstitialEvent;
		public static event Action<string, string> didFailToCacheInterstitialEvent;
		public static event Action<string, string> didFinishInterstitialEvent;
		public static event Action<string> didCacheRewardedVideoEvent;
		public static event Action<string, string> didFailToLoadRewardedVideoEvent;
		public static event Action<string, string> didFinishRewardedVideoEvent;

		static HashSet<string> s_Interstitials = new HashSet<string>();
		static HashSet<string> s_Videos = new HashSet<string>();

		/// <summary>
		/// init does nothing in this stub, unlike the plugin, which starts the Chartboost SDK with
		/// these app ids and signatures.
		/// </summary>
		public static void init(string androidAppId, string androidAppSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession) { }

		public static bool hasCachedInterstitial(string location) { return s_Interstitials.Contains(location); }
		public static bool hasCachedRewardedVideo(string location) { return s_Videos.Contains(location); }

		public static void cacheInterstitial(string location)
		{
			if (!SdkSession.Online)
			{
				if (didFailToCacheInterstitialEvent != null) didFailToCacheInterstitialEvent(location, "Internet unavailable");
				return;
			}
			s_Interstitials.Add(location);
			if (didCacheInterstitialEvent != null) didCacheInterstitialEvent(location);
		}

		public static void cacheRewardedVideo(string location)
		{
			if (!SdkSession.Online)
			{
				if (didFailToLoadRewardedVideoEvent != null) didFailToLoadRewardedVideoEvent(location, "Internet unavailable");
				return;
			}
			s_Videos.Add(location);
			if (didCacheRewardedVideoEvent != null) didCacheRewardedVideoEvent(location);
		}

		/// <summary>The user watches the interstitial and closes it.</summary>
		public static void showInterstitial(string location)
		{
			s_Interstitials.Remove(location);
			SdkSession.Print("[Chartboost] interstitial shown: " + location);
			if (didFinishInterstitialEvent != null) didFinishInterstitialEvent(location, "close");
		}

		/// <summary>The user watches the rewarded video to its end.</summary>
		public static void showRewardedVideo(string location)
		{
			s_Videos.Remove(location);
			SdkSession.Print("[Chartboost] rewarded video watched: " + location);
			if (didFinishRewardedVideoEvent != null) didFinishRewardedVideoEvent(location, "close");
		}

		internal static void Reset()
		{
			s_Interstitials.Clear();
			s_Videos.Clear();
			didCacheInterstitialEvent = null; didFailToCacheInterstitialEvent = null; didFinishInterstitialEvent = null;
			didCacheRewardedVideoEvent = null; didFailToLoadRewardedVideoEvent = null; didFinishRewardedVideoEvent = null;
		}
	}

	public static class ChartboostAndroid
	{
		/// <summary>
		/// This stub ignores the flag, unlike the plugin, which passes it to the Android Chartboost
		/// SDK to set whether impressions are shown in activities.
		/// </summary>
		public static void setImpressionsUseActivities(bool impressionsUseActivities) { }
	}
}
