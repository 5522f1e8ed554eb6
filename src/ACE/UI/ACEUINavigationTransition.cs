using UnityEngine;
using ACE.Navigation;

/// <summary>
/// A transition to one screen, performed with a bundle for the screens' callbacks, or by a click
/// on its object with an empty one.
/// </summary>
public class ACEUINavigationTransition : ACEMonoBehaviour
{
	[SerializeField]
	ACEUIScreen m_TargetScreen;

	[SerializeField]
	NavigationDirection m_Direction;

	public void PerformTransition(NavigationDirection direction, ACEBundle bundle)
	{
		ACEApp.NavigationController.Transition(m_TargetScreen, direction, bundle);
	}

	void OnClick()
	{
		PerformTransition(m_Direction, new ACEBundle());
	}
}
