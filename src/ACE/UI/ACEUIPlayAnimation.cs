using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a short fade of its object: out, then the configured message to the receiver, then in.
/// </summary>
public class ACEUIPlayAnimation : ACEMonoBehaviour
{
	[SerializeField]
	GameObject m_Receiver;

	[SerializeField]
	string m_Message;

	[SerializeField]
	float m_Duration = 0.3f;

	public void PlayAnimation()
	{
		StartCoroutine(Play());
	}

	IEnumerator Play()
	{
		bool fades = GetComponent<UIRect>() != null;
		if (fades)
		{
			TweenAlpha.Begin(gameObject, m_Duration * 0.5f, 0f);
		}
		yield return new WaitForSeconds(m_Duration * 0.5f);
		m_Receiver.SendMessage(m_Message, SendMessageOptions.DontRequireReceiver);
		if (fades)
		{
			TweenAlpha.Begin(gameObject, m_Duration * 0.5f, 1f);
		}
	}
}
