/*
 * Text input dialog. Show sets the title, an optional default text and the confirmation label,
 * binds to the game settings and opens the dialog. The entered text is read back through
 * InputText.
 */
using UnityEngine;

public class InputDialog : ACEUIDialog
{
	[SerializeField]
	PropertyBinding m_Binding;

	[SerializeField]
	UILabel m_TitleLabel;

	[SerializeField]
	UIInput m_Input;

	[SerializeField]
	[ACEIgnore]
	UILabel m_ConfirmationLabel;
	
	public string InputText
	{
		// The text is read from the input's label, not from a separately stored value.
		get { return m_Input.label.text; }
		private set { m_Input.label.text = value; }
	}
	
	public void Show (string title, OnDialogDismissed onDismissed = null)
	{
		// The short overload uses "Done!" as the confirmation text and leaves the input's default
		// text unchanged.
		Show(title, "Done!", null, onDismissed);
	}

	public void Show (string title, string confirmation, string defaultInputText = null, OnDialogDismissed onDismissed = null)
	{
		if (m_Binding != null)
		{
			m_Binding.source.target = GameSettings.Instance;
		}
		
		m_TitleLabel.text = title;
		
		if (defaultInputText != null)
		{
			m_Input.defaultText = defaultInputText;
		}
		
		// Unlike ConfirmationDialog, the label is not null-checked here, so it must be assigned
		// whenever confirmation text is passed.
		if (confirmation != null)
		{
			m_ConfirmationLabel.text = confirmation;
		}

		Show(onDismissed);
	}
}
