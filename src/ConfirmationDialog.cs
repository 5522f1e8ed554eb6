/*
 * Confirmation dialog: sets the title and message and optionally the confirmation button label,
 * binds to the game settings, and opens.
 */
using UnityEngine;

public class ConfirmationDialog : ACEUIDialog
{
	[SerializeField]
	PropertyBinding m_Binding;

	[SerializeField]
	UILabel m_TitleLabel;

	[SerializeField]
	UILabel m_MessageLabel;

	[SerializeField]
	[ACEIgnore]
	UILabel m_ConfirmationLabel;

	public void Show (string title, string message, OnDialogDismissed onDismissed = null)
	{
		// The short overload uses the localized "global.Yes" text as the confirmation label.
		Show(title, message, ACELocalizedString.GetString("global.Yes"), onDismissed);
	}
	
	public void Show (string title, string message, string confirmation, OnDialogDismissed onDismissed = null)
	{
		if (m_Binding != null)
		{
			m_Binding.source.target = GameSettings.Instance;
		}
		
		m_TitleLabel.text = title;
		m_MessageLabel.text = message;
		
		// The confirmation label is optional. If no label is assigned, or the text is null, the
		// button keeps its current text.
		if (confirmation != null && m_ConfirmationLabel != null)
		{
			m_ConfirmationLabel.text = confirmation;
		}

		Show(onDismissed);
	}
}
