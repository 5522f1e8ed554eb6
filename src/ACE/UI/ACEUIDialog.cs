using UnityEngine;

public delegate void OnDialogDismissed(ACEUIDialog dialog, int buttonIndex);

/// <summary>
/// A dialog is shown and hidden by activating its GameObject. Show(callback): OnWillAppear, shown,
/// OnDidAppear. Dismiss(buttonIndex): OnWillDismiss, hidden, OnDidDismiss, OnDismissed, which
/// calls the callback.
/// </summary>
public class ACEUIDialog : ACEMonoBehaviour
{
	OnDialogDismissed m_OnDismiss;

	public bool IsShown { get; private set; }

	public virtual void Show(OnDialogDismissed onDismiss = null)
	{
		m_OnDismiss = onDismiss;
		// active first, so what OnWillAppear sends reaches the dialog's children
		gameObject.SetActive(true);
		OnWillAppear();
		IsShown = true;
		OnDidAppear();
	}

	/// <summary>
	/// What a dialog button calls: 0 close or no, 1 yes.
	/// </summary>
	public void Dismiss(int buttonIndex)
	{
		if (!IsShown)
		{
			return;
		}
		OnWillDismiss();
		IsShown = false;
		gameObject.SetActive(false);
		OnDidDismiss();
		OnDismissed(this, buttonIndex);
	}

	public virtual void OnWillAppear() { }

	public virtual void OnDidAppear() { }

	public virtual void OnWillDismiss() { }

	public virtual void OnDidDismiss() { }

	protected virtual void OnDismissed(ACEUIDialog dialog, int buttonIndex)
	{
		// cleared first: the callback may show this dialog again with a new one
		OnDialogDismissed onDismiss = m_OnDismiss;
		m_OnDismiss = null;
		if (onDismiss != null)
		{
			onDismiss(dialog, buttonIndex);
		}
	}
}
