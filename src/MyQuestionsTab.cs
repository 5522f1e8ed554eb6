/*
 * Runs the My Questions tab. It shows or hides the Facebook connect button from the connect
 * quest's availability, the Facebook login event and the network state, opens an info dialog, and
 * refreshes the user's questions each time the tab is selected.
 */
using UnityEngine;

public class MyQuestionsTab : ACEMonoBehaviour {
	[SerializeField] UIButton m_ConnectToFBButton;
	[SerializeField] ConnectFacebookQuest m_ConnectFacebookQuest;

	private void m_ConnectFacebookQuest_OnAvailabilityChange(Quest quest, bool isAvailable) {
		m_ConnectToFBButton.gameObject.SetActive(isAvailable);
	}

	public void OnInfoClicked() {
		ACEDialogManager.Instance.GetDialog<MessageDialogFull>().Show(ACELocalizationManager.GetString("dialog.info.myquestions.title"), ACELocalizationManager.GetString("dialog.info.myquestions.caption"),
		                                           ACELocalizationManager.GetString("dialog.info.myquestions.description"));
	}

	public void OnConnectFBClicked() {
		// The completion callback does nothing; the button is hidden through the login-succeeded
		// event that OnAwake subscribes to.
		WIFacebookHandler.Instance.PerformFBRequiredAction(obj => {});
	}

	void OnDidConnectToFB() {
		m_ConnectToFBButton.gameObject.SetActive(false);
	}

	protected override void OnAwake() {
		WIFacebookHandler.Instance.OnFacebookLoginSucceed += OnDidConnectToFB;
		m_ConnectFacebookQuest.OnAvailabilityChange += m_ConnectFacebookQuest_OnAvailabilityChange;
	}

	public void OnTabSelected() {
		// When offline, the button is hidden only if the connect quest is unavailable. When
		// online, it is shown whenever Facebook is not logged in, and otherwise left as it is.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			if(!m_ConnectFacebookQuest.IsAvailable) {
				m_ConnectToFBButton.gameObject.SetActive(false);
			}
		} else if (!FB.IsLoggedIn) {
			m_ConnectToFBButton.gameObject.SetActive(true);
		}
		LocalDB.Instance.RefreshUserQuestions();
	}
}
