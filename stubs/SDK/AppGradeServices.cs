// Stand-in for the AppGrade services plugin (rewarded video): caching (when online) makes a video ready at once; showing a ready
// video plays it through and raises RewardedVideoResult(amount, placement).
using System;

public static class AppGradeServices
{
	public static event Action<int, string> RewardedVideoResult;

	static bool s_Ready;

	public static bool IsReadyRewardedVideo() { return s_Ready; }

	public static void CacheRewardedVideo()
	{
		if (SdkSession.Online) s_Ready = true;
	}

	public static void ShowRewardedVideo()
	{
		if (!s_Ready) return;
		s_Ready = false;
		SdkSession.Print("[AppGrade] rewarded video watched");
		if (RewardedVideoResult != null) RewardedVideoResult(1, "rewarded_video");
	}

	internal static void Reset()
	{
		s_Ready = false;
		RewardedVideoResult = null;
	}
}
