/*
 * Shows one question's gift and curse, its group yes and no percentages and counts, and the titles
 * of its modes joined by " - ".
 */
using UnityEngine;
using ACE.Storage;
using System.Collections.Generic;

public class QuestionStatsDialog : ACEUIDialog {
	[SerializeField] PropertyBinding m_Binding;
	[SerializeField] UILabel m_GiftLabel;
	[SerializeField] UILabel m_CurseLabel;
	[SerializeField] UILabel m_YesPercentageLabel;
	[SerializeField] UILabel m_YesCountLabel;
	[SerializeField] UILabel m_NoPercentageLabel;
	[SerializeField] UILabel m_NoCountLabel;
	[SerializeField] UILabel m_ModesLabel;

	public void Show(Question question, OnDialogDismissed onDismissed = null) {
		// The binding is optional; when it is set, its source is pointed at the GameSettings
		// instance before the dialog shows.
		if (m_Binding != null) {
			m_Binding.source.target = GameSettings.Instance;
		}
		m_GiftLabel.text = question.Gift;
		m_CurseLabel.text = question.Curse;
		m_YesPercentageLabel.text = question.YesPercentageGroup.ToString() + "%";
		m_NoPercentageLabel.text = question.NoPercentageGroup.ToString() + "%";
		m_YesCountLabel.text = string.Format("({0})", question.YesCountGroup.ToString());
		m_NoCountLabel.text = string.Format("({0})", question.NoCountGroup.ToString());

		List<BuyableMode> modes = question.GetModes();
		m_ModesLabel.text = string.Empty;
		// The separator goes between titles only: modes A, B and C give "A - B - C", and no modes
		// leave the label empty.
		for (int i = 0; i < modes.Count; i++) {
			m_ModesLabel.text += modes[i].Title + (i < modes.Count - 1 ? " - " : string.Empty);
		}
		base.Show(onDismissed);
	}
}
