/*
 * On click, posts an analytics button event carrying the serialized name through ACEGAWrapper, or
 * logs an error when the name is null.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ACEGAButtonEvent : ACEMonoBehaviour
{
	[SerializeField]
	private string m_ButtonName;

	void OnClick()
	{
		// Only null is rejected here; an empty name still builds and posts the event.
		if (m_ButtonName != null)
			ACEGAWrapper.PostEvent(new WIEvent.General.Button(m_ButtonName));
		else
			Debug.LogError(string.Format("Button '{0}' does not have a name for the event!", CachedGameObject.name));
	}
}
