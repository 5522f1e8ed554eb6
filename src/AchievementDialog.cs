/*
 * Shows a level-up reward dialog. Show fills the labels from localized strings, stores the reward
 * and opens the dialog. The particle emitters start emitting once the dialog has appeared and stop
 * as it begins to close. Once it is gone, the particles are cleared and the reward is paid out.
 */
using UnityEngine;

public class AchievementDialog : ACEUIDialog
{
	[SerializeField]
	UILabel m_TitleLabel;

	[SerializeField]
	UILabel m_CaptionLabel;

	[SerializeField]
	UILabel m_DescriptionLabel;

	[SerializeField]
	UILabel m_RewardLabel;

	[SerializeField]
	ParticleEmitter[] m_ParticleEmitters;
	
	int m_Reward;
	
	public void Show (int level, int threshold, int nextThreshold, int reward, int nextReward, OnDialogDismissed onDismissed = null)
	{
		m_TitleLabel.text = ACELocalizedString.GetString("dialog.achievement.title", level);
		m_CaptionLabel.text = ACELocalizedString.GetString("dialog.achievement.caption", threshold);
		m_DescriptionLabel.text = ACELocalizedString.GetString("dialog.achievement.description");
		// The label is "+" then the amount then the currency sign, so a reward of 50 reads "+50¶".
		m_RewardLabel.text = "+" + reward + "¶";
		m_Reward = reward;

		Show(onDismissed);
	}

	public override void OnDidAppear ()
	{
		base.OnDidAppear ();
		
		foreach (var emitter in m_ParticleEmitters)
		{
			emitter.emit = true;
		}
	}

	public override void OnWillDismiss ()
	{
		base.OnWillDismiss ();
		
		foreach (var emitter in m_ParticleEmitters)
		{
			emitter.emit = false;
		}
	}

	public override void OnDidDismiss ()
	{
		base.OnDidDismiss ();
		// Currency is granted only here on dismissal, so the amount paid is whatever the last Show
		// call stored in m_Reward.
		WIInventory.GiveCurrency(m_Reward);
		
		foreach (var emitter in m_ParticleEmitters)
		{
			emitter.ClearParticles();
		}
	}
}
