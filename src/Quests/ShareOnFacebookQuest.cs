using UnityEngine;

/// <summary>
/// Shares a screenshot with the player's message on Facebook (MainScreen's share button). The
/// first share of a day pays the reward; later ones that day pay nothing.
/// </summary>
public class ShareOnFacebookQuest : Quest
{
	int m_LastDay;

	public ShareOnFacebookQuest()
	{
		m_RewardAmount = 15;
		m_IconName = "icon_quest_share";
		m_Color = new Color(0.45f, 0.6f, 0.95f);
	}

	/// <summary>Needs a screenshot, so it runs from the share button, not from the list.</summary>
	public override bool IsVisible { get { return false; } }

	/// <summary>What a share pays now.</summary>
	public int ChangedReward { get { return m_LastDay != Today ? RewardAmount : 0; } }

	protected override bool CheckAvailability() { return m_LastDay != Today; }

	public void Activate(Texture2D screenshot, string message)
	{
		WIFacebookHandler.Instance.UploadPhoto(screenshot, message, (success) => {
			Refresh();
			if (!success || !IsAvailable) return;
			Pay(ChangedReward);
			m_LastDay = Today;
			IsAvailable = false;
		});
	}

	public override void OnSave(string filename)
	{
		ACEStorage.SetValue(m_LastDay, "m_LastDay", this);
	}

	public override void OnLoad(string filename)
	{
		ACEStorage.GetAndSetValue("m_LastDay", this, ref m_LastDay);
	}
}
