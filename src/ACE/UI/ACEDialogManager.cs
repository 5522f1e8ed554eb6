using UnityEngine;

/// <summary>
/// Holds the scene's dialogs as its children.
/// </summary>
public class ACEDialogManager : ACEMonoSingleton<ACEDialogManager>
{
	/// <summary>
	/// The dialog of type T among the children, shown or not.
	/// </summary>
	public T GetDialog<T>() where T : ACEUIDialog
	{
		T dialog = GetComponentInChildren<T>(true);
		if (dialog == null)
		{
			Debug.LogError("No dialog of type " + typeof(T).Name + " found!", this);
		}
		return dialog;
	}
}
