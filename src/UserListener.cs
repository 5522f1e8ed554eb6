/*
 * Shows the current user's coin balance and answer statistics on optional labels. Start subscribes
 * to the user's change event and to the statistics' change event, then calls both handlers once so
 * the labels show current values at once. OnDestroy removes the same handlers.
 */
using UnityEngine;

public class UserListener : ACEMonoBehaviour
{
	[ACEIgnoreAttribute]
	[SerializeField]
	UILabel m_CoinsLabel;

	[ACEIgnoreAttribute]
	[SerializeField]
	UILabel m_NormalityPercentageLabel;

	[ACEIgnoreAttribute]
	[SerializeField]
	UILabel m_YesCountLabel;
	
	[ACEIgnoreAttribute]
	[SerializeField]
	UILabel m_YesPercentageLabel;
	
	[ACEIgnoreAttribute]
	[SerializeField]
	UILabel m_NoCountLabel;
	
	[ACEIgnoreAttribute]
	[SerializeField]
	UILabel m_NoPercentageLabel;

	// Use this for initialization
	void Start () 
	{
		UserHandler.CurrentUser.onUserChanged += OnUserChanged;
		UserHandler.CurrentUser.Stats.onStatsChanged += OnStatsChanged;
		
		OnUserChanged(UserHandler.CurrentUser);
		OnStatsChanged(UserHandler.CurrentUser.Stats);
	}

	void OnDestroy ()
	{
		UserHandler.CurrentUser.onUserChanged -= OnUserChanged;
		UserHandler.CurrentUser.Stats.onStatsChanged -= OnStatsChanged;
	}

	void OnUserChanged (User user)
	{
		// Every label is optional; Unity's null check skips any that are unassigned.
		if (m_CoinsLabel)
		{
			m_CoinsLabel.text = string.Format("{0}", user.Coins.ToString(), "¶");
		}
	}
	
	void OnStatsChanged (User.Statistics stats)
	{
		if (m_YesCountLabel)
		{
			// Counts appear in parentheses, so 12 yes answers shows "(12)"; the percentage labels
			// get a trailing "%", as in "75%".
			m_YesCountLabel.text = string.Format("({0})", stats.YesCount.ToString());
		}
		
		if (m_YesPercentageLabel)
		{
			m_YesPercentageLabel.text = stats.YesPercentage.ToString() + "%";
		}
		
		if (m_NoCountLabel)
		{
			m_NoCountLabel.text = string.Format("({0})", stats.NoCount.ToString());
		}
		
		if (m_NoPercentageLabel)
		{
			m_NoPercentageLabel.text = stats.NoPercentage.ToString() + "%";
		}
		
		if (m_NormalityPercentageLabel)
		{
			m_NormalityPercentageLabel.text = stats.NormalityPercentage.ToString() + "%";
		}
	}
}
