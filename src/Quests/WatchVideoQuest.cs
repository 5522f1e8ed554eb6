using UnityEngine;

/// <summary>Shows a video ad; a watched one pays the reward. Available while a video ad is.</summary>
public class WatchVideoQuest : Quest
{
	public WatchVideoQuest()
	{
		m_RewardAmount = 5;
		m_IconName = "icon_quest_video";
		m_Color = new Color(0.55f, 0.8f, 1f);
	}

	protected override bool CheckAvailability() { return WIAdHandler.IsAdAvailable(WIAdHandler.AdType.Video); }

	protected override void Run()
	{
		WIAdHandler.ShowAd(WIAdHandler.AdType.Video, (result) => {
			if (result.IsRewardEligible) Pay(RewardAmount);
			Refresh();
		});
	}

	/// <summary>Ads get cached and shown at any time, so the availability follows them.</summary>
	void Update()
	{
		Refresh();
	}
}
