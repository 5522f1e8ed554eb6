/*
 * Message dialog with only a title and description: Show fills both labels, points the optional
 * binding at the game settings and opens.
 */
using UnityEngine;

public class MessageDialogLight : ACEUIDialog
{
	[SerializeField]
	PropertyBinding m_Binding;

	[SerializeField]
	UILabel m_TitleLabel;

	[SerializeField]
	UILabel m_DescriptionLabel;
	
	public void Show (string title, string description, OnDialogDismissed onDismissed = null)
	{
		m_TitleLabel.text = title;
		m_DescriptionLabel.text = description;

		if (m_Binding != null)
		{
			m_Binding.source.target = GameSettings.Instance;
		}
		
		Show(onDismissed);
	}
}
