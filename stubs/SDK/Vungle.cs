// Stand-in for the Vungle Unity plugin: init caches an ad on the next frame once online and raises onCachedAdAvailableEvent;
// playAd plays it through and raises onAdViewedEvent(watched, total) with the whole length watched, then caches the next ad
// the same way.
using System;

public static class Vungle
{
	public static event Action onCachedAdAvailableEvent;
	public static event Action<double, double> onAdViewedEvent;

	const double AdLength = 15;
	static bool s_Ready;

	public static void init(string androidAppId, string iosAppId)
	{
		SdkSession.NextFrameOnline(Cache);
	}

	static void Cache()
	{
		if (s_Ready) return;
		s_Ready = true;
		if (onCachedAdAvailableEvent != null) onCachedAdAvailableEvent();
	}

	public static bool isAdvertAvailable() { return s_Ready; }

	public static void playAd(bool incentivized, string user, int orientation)
	{
		if (!s_Ready) return;
		s_Ready = false;
		SdkSession.NextFrameOnline(Cache);
		SdkSession.Print("[Vungle] ad watched");
		if (onAdViewedEvent != null) onAdViewedEvent(AdLength, AdLength);
	}

	internal static void Reset()
	{
		s_Ready = false;
		onCachedAdAvailableEvent = null;
		onAdViewedEvent = null;
	}
}
