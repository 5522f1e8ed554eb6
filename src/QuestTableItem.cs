/*
 * Fills a table cell from a Quest with its title, description, reward as "+N¶" and icon; an
 * unavailable quest gets a fixed grey background, 80% alpha and a disabled button.
 */
using UnityEngine;

public class QuestTableItem : ACEUITableCell {
	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_DescriptionLabel;
	[SerializeField] UISprite m_BackgroundSprite;
	[SerializeField] UILabel m_CostLabel;
	[SerializeField] UISprite m_IconSprite;
	/// <summary>
	/// Computes to 0.8, 0.788, 0.788: a light grey with slightly less green and blue.
	/// </summary>
	Color m_InactiveColor = new Color (0.8f, 0.8f * 0.985f, 0.8f * 0.985f);

	protected override void SetupCell (object item) {
		base.SetupCell (item);
		// Throws if the item is not a Quest.
		Quest quest = (Quest)item;
		m_TitleLabel.text = quest.Title;
		m_DescriptionLabel.text = quest.Description;
		m_CostLabel.text = string.Format ("+{0}¶", quest.RewardAmount);
		m_IconSprite.spriteName = quest.IconName;
		if (quest.IsAvailable) {
			m_BackgroundSprite.color = quest.Color;
		} else {
			m_BackgroundSprite.color = m_InactiveColor;
		}
		Widget.alpha = quest.IsAvailable ? 1F : 0.8F;
		Button.enabled = quest.IsAvailable;
	}
}
