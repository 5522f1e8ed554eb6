/*
 * Drives the main question card. It loads the first question behind a splash screen, records yes
 * or no answers, shows answer statistics and fetches the next question from LocalDB. An answer
 * moves m_CurrentQuestion into m_LatestQuestion. The answer and the vote toggles are submitted
 * only when OnWillShowNextQuestion runs, which then clears m_LatestQuestion and shows or fetches
 * the next question. The current question is saved and restored through ACEStorage, and pausing
 * the app schedules a reminder seven days ahead.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using ACE;
using ACE.Extensions.PushwooshHelper;
using ACE.Monetization;
using ACE.Navigation;
using ACE.Storage;
using ACE.Utilities;

public class MainScreen : ACEMonoBehaviour, IStorable, IACEScreen {
	/// <summary>
	/// Seconds between the splash closing and the first card animation; input stays off until then
	/// because the UI camera is disabled in Start.
	/// </summary>
	[SerializeField] float m_FirstQuestionDelay = 2f;

	[SerializeField] GameObject m_SplashscreenGO;
	[SerializeField] GameObject m_AdButtonGO;
	[SerializeField] UIButton m_CommentsButton;

	[SerializeField] UILabel m_GiftLabel;
	[SerializeField] UILabel m_CurseLabel;
	[SerializeField] UILabel m_StatsAnswerLabel;
	[SerializeField] UILabel m_StatsAnswerPercentageLabel;
	[SerializeField] UILabel m_StatsOppositPercentageLabel;
	[SerializeField] UISprite m_StatsYesSprite;
	[SerializeField] UIToggle m_UpvoteToggle;
	[SerializeField] UIToggle m_DownvoteToggle;

	[SerializeField] ACEUIPlayAnimation m_NextQuestionAnimation;

	[SerializeField] ACEUINavigationTransition m_TransitionToComments;
	[SerializeField] ACEUINavigationTransition m_TransitionToOverview;

	/// <summary>
	/// The answered question and its answer wait here until OnWillShowNextQuestion submits them, so
	/// the vote toggles can still change after answering.
	/// </summary>
	bool m_LatestAnswer;
	Question m_LatestQuestion;
	/// <summary>
	/// The question on the card that is awaiting an answer; it is null between an answer and the
	/// arrival of the next question.
	/// </summary>
	Question m_CurrentQuestion;

	/// <summary>
	/// Keeps at most one GetNextQuestion request in flight.
	/// </summary>
	bool m_IsPreparingNextQuestion;

	/// <summary>
	/// Retries without limit: each failure shows a dialog whose button calls this method again, and
	/// the splash stays up until PrepareQuestions reports success.
	/// </summary>
	void PrepareFirstQuestion() {
		m_SplashscreenGO.SetActive(true);
		LocalDB.Instance.PrepareQuestions((success) => {
			if (success) {
				Debug.Log("Questions ready!");
				m_SplashscreenGO.SetActive(false);
				ACETools.RunAfterDelay(() => {
					// Input is enabled only as the first card starts animating in.
					ACEApp.UICamera.enabled = true;
					m_NextQuestionAnimation.PlayAnimation();
				}, m_FirstQuestionDelay);
			} else {
				Debug.LogWarning("Questions not ready at start! Trying again...");
				ACEDialogManager.Instance.GetDialog<ConfirmationDialog>().Show(ACELocalizedString.GetString("dialog.fixinternet.title"),
				                                                               ACELocalizedString.GetString("dialog.fixinternet.description"),
				                                                               ACELocalizedString.GetString("global.tryagain"),
				                                                               (dialog, buttonIndex) => {
					PrepareFirstQuestion();
				});
			}
		});
	}

	public void OnYesClicked() {
		m_StatsYesSprite.enabled = true;
		// HandleSpecialQuestions runs before DidAnswer and returns true for special questions,
		// which stops DidAnswer from also giving the normal reward.
		DidAnswer(true, HandleSpecialQuestions(true));
	}

	public void OnNoClicked() {
		m_StatsYesSprite.enabled = false;
		DidAnswer(false, HandleSpecialQuestions(false));
	}

	/// <summary>
	/// Takes a screenshot, then asks for share text. The card animation and the analytics events
	/// run for any button, but the Facebook share quest is activated only for button index 1, using
	/// the screenshot and the typed text.
	/// </summary>
	public void OnShareClicked() {
		System.DateTime startTime = System.DateTime.Now;
		ACETools.PrintScreen((texture) => {
			Debug.LogWarning("PrintTime: " + (System.DateTime.Now - startTime).TotalMilliseconds + "ms", this);
			ACEDialogManager.Instance.GetDialog<InputDialog>().Show(ACELocalizedString.GetString("facebook.share.title"),
			                                                        ACELocalizedString.GetString("facebook.share.post", string.Empty),
			                                                        string.Empty,
			                                                        (dialog, buttonIndex) => {
				m_NextQuestionAnimation.PlayAnimation();
				ACEGAWrapper.PostEvent(new WIEvent.Social.Share (WIEvent.Social.Network.Facebook, WIQuestHandler.Instance.ShareOnFacebookQuest.ChangedReward));
				ACEGAWrapper.PostEvent(new WIEvent.Social.Share (WIEvent.Social.Network.Facebook, buttonIndex == 1, WIQuestHandler.Instance.ShareOnFacebookQuest.ChangedReward));

				if (buttonIndex != 1) return;

				WIQuestHandler.Instance.ShareOnFacebookQuest.Activate(texture, (dialog as InputDialog).InputText);
			});
		});
	}

	public void OnShowAdClicked() {
		WIQuestHandler.Instance.GetQuest<WatchVideoQuest>().Click();
	}

	public void OnShowCommentsClicked() {
		// m_LatestQuestion is the question just answered; it is null before the first answer and
		// after OnWillShowNextQuestion has submitted it.
		if (m_LatestQuestion == null) {
			Debug.LogError("Tried to show comments, but m_CurrentQuestion is null!", this);
			return;
		}
		CommentWebView.Instance.Load(m_LatestQuestion);

		Debug.Log("Showing comments...", this);
		ACEBundle bundle = new ACEBundle();
		bundle.Add(typeof(Question).Name, m_LatestQuestion);
		m_TransitionToComments.PerformTransition(NavigationDirection.Backward, bundle);

		// Fades the comments button out over a fifth of the transition; OnScreenWillAppear fades
		// it back in.
		TweenAlpha.Begin(m_CommentsButton.gameObject, ACEUINavigationController.TransitionDuration * 0.2f, 0f);
	}


	/// <summary>
	/// Runs before the next card: it submits the previous answer with its vote, shows the video-ad
	/// button only when a video ad is available, resets both vote toggles, and fills the card
	/// labels.
	/// </summary>
	void OnWillShowNextQuestion() {
		if (m_LatestQuestion != null) {
			// Upvote takes precedence over downvote, and None is sent when neither is set.
			QuestionAnswerAndVote.VoteType latestVote = m_UpvoteToggle.value ? QuestionAnswerAndVote.VoteType.UpVote : (m_DownvoteToggle.value ? QuestionAnswerAndVote.VoteType.DownVote : QuestionAnswerAndVote.VoteType.None);
			LocalDB.Instance.SubmitAnswer(m_LatestQuestion, m_LatestAnswer, latestVote);
			m_LatestQuestion = null;
		}
		m_AdButtonGO.SetActive(WIAdHandler.IsAdAvailable(WIAdHandler.AdType.Video));
		// optionCanBeNone is opened just long enough to switch both grouped toggles off, then
		// locked again so the user cannot clear a vote by tapping it.
		m_UpvoteToggle.optionCanBeNone = true;
		m_DownvoteToggle.optionCanBeNone = true;
		m_UpvoteToggle.value = false;
		m_DownvoteToggle.value = false;
		m_UpvoteToggle.optionCanBeNone = false;
		m_DownvoteToggle.optionCanBeNone = false;

		// A question restored from storage is shown first; only with none current is the next one
		// fetched. If the callback has not run yet, m_CurrentQuestion is still null and
		// placeholder text is shown until the question arrives.
		if (m_CurrentQuestion == null) PrepareNextQuestion();
		if (m_CurrentQuestion == null) {
			Debug.LogWarning("Waiting for question to download...");
			m_GiftLabel.text = ACELocalizationManager.GetString("error.whatifnoquestion");
			m_CurseLabel.text = ACELocalizationManager.GetString("error.butnoquestion");
		} else {
			m_GiftLabel.text = m_CurrentQuestion.Gift;
			m_CurseLabel.text = m_CurrentQuestion.Curse;
		}
	}

	/// <summary>
	/// With no question loaded, a tap only starts a fetch and nothing is recorded or rewarded.
	/// </summary>
	void DidAnswer(bool answer, bool didHandleSpecialQuestion) {
		if (m_CurrentQuestion == null) {
			PrepareNextQuestion();
			return;
		}

		// The answer label uses the "!" keys and the opposite label the plain keys. For example, a
		// yes answer with groups at 70 and 30 shows the Yes! text, 70 in answeredlikeyou, and 30
		// with the No text in saidyesorno.
		string answerAsString = answer ? ACELocalizationManager.GetString("global.Yes!") : ACELocalizationManager.GetString("global.No!");
		string oppositeAsString = !answer ? ACELocalizationManager.GetString("global.Yes") : ACELocalizationManager.GetString("global.No");
		int percentageForAnswer = answer ? m_CurrentQuestion.YesPercentageGroup : m_CurrentQuestion.NoPercentageGroup;
		int percentageForOppisiteAnswer = !answer ? m_CurrentQuestion.YesPercentageGroup : m_CurrentQuestion.NoPercentageGroup;
		m_StatsAnswerLabel.text = answerAsString;
		m_StatsAnswerPercentageLabel.text = ACELocalizationManager.GetString("main.button.answeredlikeyou", percentageForAnswer);
		m_StatsOppositPercentageLabel.text = ACELocalizationManager.GetString("main.button.saidyesorno", percentageForOppisiteAnswer, oppositeAsString);

		// Special questions give their own reward in HandleSpecialQuestions or their handler, so
		// this reward is only for ordinary questions.
		if (!didHandleSpecialQuestion) {
			if (answer) {
				WIInventory.GiveCurrency(m_CurrentQuestion.YesReward);
			} else {
				WIInventory.GiveCurrency(m_CurrentQuestion.NoReward);
			}
		}

		if (WIQuestHandler.Instance.DailyQuestionQuest != null) {
			WIQuestHandler.Instance.DailyQuestionQuest.Click();
		} else {
			Debug.LogError("DailyQuestionQuest has not been assigned in the editor!");
		}
        LocalDB.Instance.DidAnswerQuestion(m_CurrentQuestion, answer);

		ACEGAWrapper.PostEvent(new WIEvent.Game.Answer (m_CurrentQuestion, GameSettings.Instance.GameMode));
		ACEGAWrapper.PostEvent(new WIEvent.Game.Answer (m_CurrentQuestion, GameSettings.Instance.GameMode, answer));
		// These three assignments hand the question over: it becomes the latest answer for
		// OnWillShowNextQuestion and for the comments button, and the card waits for a new
		// question.
		m_LatestAnswer = answer;
		m_LatestQuestion = m_CurrentQuestion;
		m_CurrentQuestion = null;
	}

	void PrepareNextQuestion() {
		// A second call while a request is pending returns at once and starts no new request.
		if (m_IsPreparingNextQuestion) return;
		m_IsPreparingNextQuestion = true;
		LocalDB.Instance.GetNextQuestion((question) => {
			// A null result leaves m_CurrentQuestion null and clears the flag, so the next answer
			// tap or the next card starts a new request.
			m_CurrentQuestion = question;
			m_IsPreparingNextQuestion = false;
			if (question != null) {
				Debug.Log("Next question ready!");
				// A question that arrives after the card was drawn is shown at once, so the card
				// always shows the question that the next answer is for.
				m_GiftLabel.text = question.Gift;
				m_CurseLabel.text = question.Curse;
			} else {
				Debug.LogWarning("Next question not ready!");
			}
		});
	}

	/// <summary>
	/// Returns false for ordinary questions. For special ones it sets the answered flags, which
	/// only ever turn true, so a yes followed later by a no leaves both set. It then dispatches on
	/// the type and returns true, even for DiscountShop or unlisted types, which give no reward
	/// from DidAnswer.
	/// </summary>
	bool HandleSpecialQuestions(bool answer) {
		if (m_CurrentQuestion == null || !(m_CurrentQuestion is SpecialQuestion)) return false;
		SpecialQuestion specialQuestion = m_CurrentQuestion as SpecialQuestion;
		specialQuestion.HasAnsweredYes = answer ? true : specialQuestion.HasAnsweredYes;
		specialQuestion.HasAnsweredNo = !answer ? true : specialQuestion.HasAnsweredNo;

		ACEBundle bundle = new ACEBundle();
		switch (specialQuestion.Type) {
		case Question.QuestionType.RateApp:
			SpecialQuestionHandler.Instance.onRateApp(specialQuestion, answer);
			break;
			
		case Question.QuestionType.AdVideo:
			SpecialQuestionHandler.Instance.onAdVideo(specialQuestion, answer);
			break;
			
		case Question.QuestionType.AdInterstitial:
			SpecialQuestionHandler.Instance.onAdInterstitial(specialQuestion, answer);
			break;
			
		case Question.QuestionType.InviteFriends:
			SpecialQuestionHandler.Instance.onInviteFriends(specialQuestion, answer);
			break;
			
		case Question.QuestionType.GotoLink:
			SpecialQuestionHandler.Instance.onGotoLink(specialQuestion, answer);
			break;
			
		case Question.QuestionType.GotoShop:
			if (answer) {
				// OverviewScreen reads "tabIndex" to open a tab: 0 here, 1 for WriteQuestion.
				bundle.Add("tabIndex", 0);
				m_TransitionToOverview.PerformTransition(NavigationDirection.Forward, bundle);
			}
			// The reward is given here because the true return makes DidAnswer skip it.
			WIInventory.GiveCurrency(answer ? specialQuestion.YesReward : specialQuestion.NoReward);
			break;
			
		case Question.QuestionType.WriteQuestion:
			if (answer) {
				bundle.Add("tabIndex", 1);
				m_TransitionToOverview.PerformTransition(NavigationDirection.Forward, bundle);
			}
			WIInventory.GiveCurrency(answer ? specialQuestion.YesReward : specialQuestion.NoReward);
			break;
			
		case Question.QuestionType.BuyCoinPack:
			SpecialQuestionHandler.Instance.onBuyCoinPack(specialQuestion, answer);
			break;
			
		case Question.QuestionType.DiscountShop:
			break;
		}
		return true;
	}
	
    public void OnSave(string filename) {
		// With no current question (answered, the next not shown yet) the stored value is cleared,
		// so an answered question is not restored.
		if (!(m_CurrentQuestion is SpecialQuestion)) {
			ACEStorage.SetValue(m_CurrentQuestion, "m_CurrentQuestion", this);
		} else {
			// The cast makes the stored value's static type SpecialQuestion rather than Question.
			ACEStorage.SetValue(m_CurrentQuestion as SpecialQuestion, "m_CurrentQuestion", this);
		}
    }

    public void OnLoad(string filename) {
		// Fills m_CurrentQuestion through the ref; a restored question is then shown by
		// OnWillShowNextQuestion instead of a fetched one.
		ACEStorage.GetAndSetValue("m_CurrentQuestion", this, ref m_CurrentQuestion);
		if (m_CurrentQuestion != null) {
			Debug.Log("Using saved question! " + m_CurrentQuestion.Gift);
		}
    }

    protected override void OnAwake() {
        base.OnAwake();
        // Hooks OnSave and OnLoad into ACEStorage's save and load events.
        ACEStorage.RegisterSavingListener(OnSave, null);
        ACEStorage.RegisterLoadedListener(OnLoad, null);
    }

	void Start() {
		// Blocks UI input until PrepareFirstQuestion's delayed callback enables the camera again.
		ACEApp.UICamera.enabled = false;
		PrepareFirstQuestion();
	}

	void OnApplicationPause(bool didPause) {
		// On pause, a reminder is scheduled seven days ahead, naming the waiting question's gift
		// when there is one. On resume, all local notifications are cleared, so reminders from
		// earlier pauses do not pile up.
		if (didPause) {
			if (m_CurrentQuestion != null) {
				Pushwoosh.Instance.DoScheduleLocalNotification(ACELocalizationManager.GetString("notification.local.prefix", m_CurrentQuestion.Gift),
				                                               System.DateTime.Now.AddDays(7));
			} else {
				Pushwoosh.Instance.DoScheduleLocalNotification(ACELocalizationManager.GetString("notification.local.playwhatif"),
				                                               System.DateTime.Now.AddDays(7));
			}
		} else {
			Pushwoosh.Instance.DoClearLocalNotifications();
		}
	}

	public void OnScreenWillAppear(ACETransitionParameter transitionParam) {
		// Fades the comments button back in over 1.2 transition durations, undoing the fade from
		// OnShowCommentsClicked.
		TweenAlpha.Begin(m_CommentsButton.gameObject, ACEUINavigationController.TransitionDuration * 1.2f, 1f);
	}
	
	public void OnScreenDidAppear(ACETransitionParameter transitionParam) {
		
	}
	
	public void OnScreenWillDisappear(ACETransitionParameter transitionParam) {
		
	}
	
	public void OnScreenDidDisappear(ACETransitionParameter transitionParam) {
		
	}
}
