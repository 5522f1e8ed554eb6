/*
 * Message dialog with a title, caption and description: Show fills the three labels, points the
 * optional property binding at the game settings, then opens the dialog.
 */
using UnityEngine;

public class MessageDialogFull : ACEUIDialog
{
	[SerializeField]
	PropertyBinding m_Binding;

	[SerializeField]
	UILabel m_TitleLabel;
	
	[SerializeField]
	UILabel m_CaptionLabel;
	
	[SerializeField]
	UILabel m_DescriptionLabel;

	public void Show (string title, string caption, string description, OnDialogDismissed onDismissed = null)
	{
		m_TitleLabel.text = title;
		m_CaptionLabel.text = caption;
		m_DescriptionLabel.text = description;

		if (m_Binding != null)
		{
			m_Binding.source.target = GameSettings.Instance;
		}

		Show(onDismissed);
	}
}
