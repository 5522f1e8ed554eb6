using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ACE.Navigation;

/// <summary>
/// Moves between screens: the old screen gets WillDisappear and the new one WillAppear at once,
/// both Did callbacks come TransitionDuration later, when the old screen is hidden.
/// </summary>
public class ACEUINavigationController : ACEMonoBehaviour
{
	public static float TransitionDuration { get { return 0.4f; } }

	readonly Stack<ACEUIScreen> m_History = new Stack<ACEUIScreen>();

	/// <summary>
	/// A screen the scene holds active starts with it; all but the current one are hidden then.
	/// </summary>
	void Start()
	{
		foreach (ACEUIScreen screen in transform.parent.GetComponentsInChildren<ACEUIScreen>())
		{
			if (screen != ACEUIScreen.CurrentScreen)
			{
				screen.gameObject.SetActive(false);
			}
		}
	}

	public void Transition(ACEUIScreen target, NavigationDirection direction, ACEBundle bundle)
	{
		ACEUIScreen from = ACEUIScreen.CurrentScreen;
		if (target == from)
		{
			return;
		}

		ACETransitionParameter param = new ACETransitionParameter(bundle);
		if (param.Bundle.ContainsKey(BundleKeys.ClearStack))
		{
			m_History.Clear();
		}
		else if (direction == NavigationDirection.Backward && m_History.Count > 0 && m_History.Peek() == target)
		{
			m_History.Pop();
		}
		else if (from)
		{
			m_History.Push(from);
		}

		ACEUIScreen.CurrentScreen = target;
		target.gameObject.SetActive(true);
		if (from)
		{
			from.SendWillDisappear(param);
		}
		target.SendWillAppear(param);
		StartCoroutine(FinishTransition(from, target, param));
	}

	IEnumerator FinishTransition(ACEUIScreen from, ACEUIScreen target, ACETransitionParameter param)
	{
		yield return new WaitForSeconds(TransitionDuration);
		// a quick transition back may have made the old screen current again
		if (from && from != ACEUIScreen.CurrentScreen)
		{
			from.gameObject.SetActive(false);
			from.SendDidDisappear(param);
		}
		target.SendDidAppear(param);
	}
}
