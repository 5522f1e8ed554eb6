/*
 * Checks the question cycle on the main screen: the first question after the splash, answering and
 * the percentages shown, submitting with a vote, the placeholder when no question is ready, the
 * mode filter, special questions, and what survives a restart. Answer calls the screen's Yes or No
 * handler and Next plays the next-question animation; both then run half a second of frames. Take
 * and ServerQuestion return values set inside callbacks, so they rely on those callbacks running
 * before the call returns; otherwise they return null.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class QuestionTests : SceneTest
{
	static string Gift { get { return Text(Main, "m_GiftLabel"); } }

	static void Answer(bool yes)
	{
		if (yes) Main.OnYesClicked(); else Main.OnNoClicked();
		Run(0.5f);
	}

	static void Next()
	{
		Field<ACEUIPlayAnimation>(Main, "m_NextQuestionAnimation").PlayAnimation();
		Run(0.5f);
	}

	/// <summary>Starts and answers the first two questions: the RateApp special question shows.</summary>
	static void StartToRateApp()
	{
		Start();
		Answer(true);
		Next();
		Answer(true);
		Next();
	}

	static Question Take()
	{
		Question taken = null;
		LocalDB.Instance.GetNextQuestion((q) => taken = q);
		return taken;
	}

	static Question ServerQuestion(string modeId, string id)
	{
		Question found = null;
		// Finds the question by id in the server's list for the mode; the result stays null if the
		// id is absent.
		Server.getQuestions(modeId, (success, questions) => found = questions.Find((q) => q.Id == id));
		return found;
	}

	[Fact]
	public void StartShowsTheFirstQuestionOfTheFreeModeAfterTheDelay()
	{
		// Builds the scene without Start so the loading stages can be observed. After 1 s the
		// loader is gone but the UI camera is still off. By 4 s in total the camera is on, the
		// splash is hidden, and the first classic question shows with no error line.
		SceneBuilder.BuildScene0();
		Assert.NotNull(Object.FindObjectOfType<LoadMainScene>());
		Run(1f);
		Assert.Null(Object.FindObjectOfType<LoadMainScene>());
		Assert.False(ACEApp.UICamera.enabled);
		Run(3f);
		Assert.True(ACEApp.UICamera.enabled);
		Assert.False(Field<GameObject>(Main, "m_SplashscreenGO").activeSelf);
		Assert.Equal(Classic, GameSettings.Instance.GameMode.Id);
		Assert.Equal("you could fly", Gift);
		Assert.Equal("only backwards", Text(Main, "m_CurseLabel"));
		Assert.Contains("[Log] Questions ready!", m_Output);
		Assert.DoesNotContain(m_Output, l => l.StartsWith("[Error]"));
	}

	[Fact]
	public void AnsweringShowsTheGroupPercentagesPaysAndCounts()
	{
		Start();
		int balance = WIInventory.Balance;
		// Reads the question from the server list to compare its group percentages with the
		// labels. Because this is the day's first answer, the balance rises by 1 plus the daily
		// reward.
		Question shown = ServerQuestion(Classic, "c1");
		Answer(true);
		Assert.Equal("Yes!", Text(Main, "m_StatsAnswerLabel"));
		Assert.Equal(shown.YesPercentageGroup + "% answered like you", Text(Main, "m_StatsAnswerPercentageLabel"));
		Assert.Equal(shown.NoPercentageGroup + "% said No", Text(Main, "m_StatsOppositPercentageLabel"));
		Assert.Equal(balance + 1 + WIQuestHandler.Instance.DailyQuestionQuest.RewardAmount, WIInventory.Balance);
		Assert.Equal(1, WIQuestHandler.Instance.DailyQuestionQuest.CurrentDailyConsecutiveCount);
		Assert.Equal(1, UserHandler.CurrentUser.Stats.YesCount);
		Assert.Equal(1, UserHandler.CurrentUser.Stats.YesMajorityCount);
		Assert.Contains("[GA] Game:Answer:Total:" + GameSettings.Instance.GameMode.Name, m_Output);
		Assert.Contains("[GA] Game:Answer:Yes:" + GameSettings.Instance.GameMode.Name, m_Output);
	}

	[Fact]
	public void NextSubmitsTheAnswerWithTheVoteAndShowsTheNextQuestion()
	{
		Start();
		int groupYes = ServerQuestion(Classic, "c1").YesCountGroup;
		Answer(true);
		UIToggle up = Field<UIToggle>(Main, "m_UpvoteToggle");
		// Upvoting before Next makes the submit add this Yes to the group count and report the
		// vote. The toggle is then reset for the next card.
		up.value = true;
		Next();
		Assert.Equal(groupYes + 1, ServerQuestion(Classic, "c1").YesCountGroup);
		Assert.Contains("[GA] Game:Vote:Total:" + GameSettings.Instance.GameMode.Name, m_Output);
		Assert.Contains("[GA] Game:Vote:Up:" + GameSettings.Instance.GameMode.Name, m_Output);
		Assert.False(up.value);
		Assert.Equal("you never had to sleep", Gift);
		Answer(false);
		Field<UIToggle>(Main, "m_DownvoteToggle").value = true;
		GameSettings.Instance.GameMode = Mode(Crazy); // past the special question, which only its test answers
		Next();
		Assert.Contains("[GA] Game:Vote:Down:" + GameSettings.Instance.GameMode.Name, m_Output);
		// With no toggle set, the vote is reported as None.
		Answer(false);
		Next();
		Assert.Contains("[GA] Game:Vote:None:" + GameSettings.Instance.GameMode.Name, m_Output);
	}

	[Fact]
	public void WithNoQuestionReadyThePlaceholderShowsAndAnsweringRetries()
	{
		Start();
		Answer(true);
		// Going offline and switching mode leaves Next with no question, so the placeholder shows.
		Application.internetReachability = NetworkReachability.NotReachable;
		GameSettings.Instance.GameMode = Mode(Crazy);
		Next();
		Assert.Equal("What if there was no question...", Gift);
		// Answers on the placeholder never add to the Yes count, offline or online. The online
		// answer only retries the fetch.
		int answers = UserHandler.CurrentUser.Stats.YesCount;
		Answer(true);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Answer(true);
		Assert.Equal(answers, UserHandler.CurrentUser.Stats.YesCount);
		// the question that the retry brought shows before it can be answered
		Assert.Equal("you could talk to cats", Gift);
		Next();
		Assert.Equal("you could talk to cats", Gift);
	}

	[Fact]
	public void ModeFilterServesOnlyQuestionsOfTheModeAndSpecialOnes()
	{
		Start();
		GameSettings.Instance.GameMode = Mode(Crazy);
		// Thirty draws in the crazy mode: each draw must be a special question or list the mode
		// among its ids. The question id is the failure message.
		for (int i = 0; i < 30; i++)
		{
			Question question = null;
			LocalDB.Instance.GetNextQuestion((q) => question = q);
			Assert.True(question is SpecialQuestion || question.ModeIds.Contains(Crazy), question.Id);
		}
	}

	[Fact]
	public void SpecialQuestionRateAppOpensTheStorePagePaysAndShowsZeroPercentages()
	{
		// The gift label shows the special question's text. Answering Yes opens the store page and
		// pays 20.
		StartToRateApp();
		Assert.Equal("you got 20 coins", Gift);
		int balance = WIInventory.Balance;
		Answer(true);
		Assert.Contains("[OpenURL] market://details?id=com.example.whatif", m_Output);
		Assert.Equal(balance + 20, WIInventory.Balance);
		// Nobody has answered it yet: the percentages are 0, not NaN.
		Assert.Equal("0% answered like you", Text(Main, "m_StatsAnswerPercentageLabel"));
		Assert.Equal("0% said No", Text(Main, "m_StatsOppositPercentageLabel"));
	}

	[Fact]
	public void SpecialQuestionsKeepTheirStateAcrossFetchesAndCompletedOnesAreSkipped()
	{
		Start();
		List<Question> first = new List<Question>();
		// The first seventeen draws are expected to include both special questions. Once the rate
		// question is marked answered Yes, it must be gone from the next sixteen draws. The video
		// question must come back as the same object, and c3 must be served again.
		for (int i = 0; i < 17; i++) LocalDB.Instance.GetNextQuestion((q) => first.Add(q));
		SpecialQuestion rate = (SpecialQuestion)first.Find((q) => q.Type == Question.QuestionType.RateApp);
		SpecialQuestion video = (SpecialQuestion)first.Find((q) => q.Type == Question.QuestionType.AdVideo);
		rate.HasAnsweredYes = true;
		List<Question> second = new List<Question>();
		for (int i = 0; i < 16; i++) LocalDB.Instance.GetNextQuestion((q) => second.Add(q));
		Assert.Contains(second, (q) => q.Id == "c3");
		Assert.DoesNotContain(rate, second);
		Assert.Same(video, second.Find((q) => q.Type == Question.QuestionType.AdVideo));
	}

	[Fact]
	public void TheUnansweredQuestionIsSavedOnPauseAndShownAfterARestart()
	{
		Start();
		Answer(true);
		Next();
		// Pausing with an unanswered card schedules a reminder that carries that question's text;
		// resuming clears it.
		EngineHost.Pause(true);
		Assert.Contains(m_Output, (line) => line.StartsWith("[Pushwoosh] local notification in 60479") && line.EndsWith(" s: Still thinking about it? What if you never had to sleep"));
		EngineHost.Pause(false);
		Assert.Contains("[Pushwoosh] local notifications cleared", m_Output);
		// the queue's next question after the restart is one of this mode
		GameSettings.Instance.GameMode = Mode(Crazy);
		// Restart pauses and quits, which saves the unanswered question; Start then shows it
		// again, as the log line confirms.
		Restart();
		Start();
		Assert.Contains("[Log] Using saved question! you never had to sleep", m_Output);
		Assert.Equal("you never had to sleep", Gift);
	}

	[Fact]
	public void AnAnsweredQuestionIsNotRestoredAfterARestart()
	{
		Start();
		// An immediate restart shows the same first question. Answering it and quitting before
		// Next must not restore it, so the second question shows instead.
		Restart();
		Start();
		Assert.Equal("you could fly", Gift);
		Answer(true);
		// quit before the next card shows
		Restart();
		m_Output.Clear();
		Start();
		Assert.DoesNotContain(m_Output, (line) => line.StartsWith("[Log] Using saved question!"));
		Assert.Equal("you never had to sleep", Gift);
	}

	[Fact]
	public void ACompletedSpecialQuestionStaysCompletedAfterARestart()
	{
		StartToRateApp();
		Assert.Equal("you got 20 coins", Gift);
		Answer(true);
		Restart();
		Start();
		List<Question> served = new List<Question>();
		// Twenty draws after the restart must include no rate question, since it was completed,
		// but must still include the video question.
		for (int i = 0; i < 20; i++) LocalDB.Instance.GetNextQuestion((q) => served.Add(q));
		Assert.DoesNotContain(served, (q) => q.Type == Question.QuestionType.RateApp);
		Assert.Contains(served, (q) => q.Type == Question.QuestionType.AdVideo);
	}

	[Fact]
	public void AnsweredQuestionsAreNotServedAgainAfterARestartUntilNoneIsLeft()
	{
		Start();
		Answer(true);
		Restart();
		Start();
		Assert.Equal("you never had to sleep", Gift);
		GameSettings.Instance.GameMode = Mode(Crazy);
		// Draws and marks each question answered until the crazy queue is empty. The bound of 50
		// makes a queue that never empties fail at the null assertion instead of looping. After
		// that, answering and Next show the placeholder.
		Question q = Take();
		for (int i = 0; q != null && i < 50; i++, q = Take()) LocalDB.Instance.DidAnswerQuestion(q, true);
		Assert.Null(q);
		Answer(true);
		Next();
		Assert.Equal("What if there was no question...", Gift);
	}

	[Fact]
	public void ReachingAThresholdShowsTheAchievementAndDismissalPays()
	{
		Start();
		List<int> thresholds = LocalDB.Instance.MiscSettings.AchievementThresholds;
		// Answers one short of the first threshold with no achievement, and the next answer opens
		// the level 1 dialog. Example: with a threshold of 5, four Yes answers come first and the
		// No is the fifth. Dismissing the dialog adds the first reward.
		for (int i = 1; i < thresholds[0]; i++) { Answer(true); Next(); }
		Assert.Null(Object.FindObjectOfType<AchievementDialog>());
		Answer(false);
		AchievementDialog dialog = Object.FindObjectOfType<AchievementDialog>();
		Assert.Equal("Level 1!", Text(dialog, "m_TitleLabel"));
		Assert.Equal("+" + LocalDB.Instance.MiscSettings.AchievementRewards[0] + "¶", Text(dialog, "m_RewardLabel"));
		int balance = WIInventory.Balance;
		dialog.Dismiss(0);
		Run(1f);
		Assert.Equal(balance + LocalDB.Instance.MiscSettings.AchievementRewards[0], WIInventory.Balance);
	}
}
