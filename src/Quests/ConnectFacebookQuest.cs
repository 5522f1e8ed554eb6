using UnityEngine;

/// <summary>
/// Logs in to Facebook. The first login, from here or anywhere else, pays the reward once, posts
/// the Connect event and makes the quest unavailable for good.
/// </summary>
public class ConnectFacebookQuest : Quest
{
	bool m_HasConnected;

	public ConnectFacebookQuest()
	{
		m_RewardAmount = 50;
		m_IconName = "icon_quest_facebook";
		m_Color = new Color(0.23f, 0.35f, 0.6f);
	}

	protected override bool CheckAvailability() { return !m_HasConnected; }

	protected override void Run()
	{
		WIFacebookHandler.Instance.PerformFBRequiredAction((success) => { });
	}

	void OnFacebookLoginSucceed()
	{
		if (m_HasConnected) return;
		m_HasConnected = true;
		Pay(RewardAmount);
		ACEGAWrapper.PostEvent(new WIEvent.Social.Connect(WIEvent.Social.Network.Facebook, RewardAmount));
		IsAvailable = false;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		WIFacebookHandler.Instance.OnFacebookLoginSucceed += OnFacebookLoginSucceed;
	}

	public override void OnSave(string filename)
	{
		ACEStorage.SetValue(m_HasConnected, "m_HasConnected", this);
	}

	public override void OnLoad(string filename)
	{
		ACEStorage.GetAndSetValue("m_HasConnected", this, ref m_HasConnected);
	}
}
