/*
 * Runs the comments screen. On appearing it shows the shared comment web view when a question is
 * known, and on disappearing it hides the view. It navigates back to the main screen when the web
 * view is dismissed or the app is paused while this screen is current.
 */
using UnityEngine;

public class CommentsScreen : ACEMonoBehaviour, IACEScreen {
	[SerializeField] ACEUINavigationTransition m_BackToMainTransition;

	Question m_CurrentQuestion;
	
	public void OnBackClicked() {
		ACEBundle bundle = new ACEBundle();
		bundle.Add(ACE.Navigation.BundleKeys.ClearStack, string.Empty);
		m_BackToMainTransition.PerformTransition(ACE.Navigation.NavigationDirection.Forward, bundle);
	}

	void Awake() {
		CommentWebView.Instance.OnWebViewDismissed += OnBackClicked;
	}

	void OnApplicationPause(bool didPause) {
		// Pause events reach every active component, so this check keeps the screen from
		// navigating when it is not the one on display.
		if (ACEUIScreen.CurrentScreen != ACEUIScreen.GetScreenFor(this.gameObject)) return;
		
		if (didPause) {
			OnBackClicked();
		}
	}

	public void OnScreenWillAppear(ACETransitionParameter transitionParam) {
		// A transition that carries no Question keeps the previous one, so the view still shows
		// when the screen is reopened without a bundle.
		m_CurrentQuestion = transitionParam.Get<Question>() ?? m_CurrentQuestion;
		if (m_CurrentQuestion != null) {
			CommentWebView.Instance.Show();
		}
	}

	public void OnScreenDidAppear(ACETransitionParameter transitionParam) {
		
	}
	
	public void OnScreenWillDisappear(ACETransitionParameter transitionParam) {
		CommentWebView.Instance.Hide();
	}
	
	public void OnScreenDidDisappear(ACETransitionParameter transitionParam) {
		
	}
}
