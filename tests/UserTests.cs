/*
 * Runs end-to-end tests on the app scene: writing a question, the my-questions list, user
 * creation, profile labels and the comments view. Get finds a component under any UIRoot, S looks
 * up localized strings, Sent counts the questions the server holds for a user, and Write fills
 * both inputs and presses submit. Each test starts the scene, drives it through handlers or
 * SendMessage("OnClick"), and checks labels, stored state and the log lines in m_Output.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class UserTests : SceneTest
{
	/// <summary>The scene's component, inactive ones too.</summary>
	static T Get<T>() where T : Component
	{
		// Each UIRoot is checked in turn, inactive children included; the first match wins, and
		// the method returns null if none is found.
		foreach (UIRoot root in Object.FindObjectsOfType<UIRoot>())
		{
			T found = root.GetComponentInChildren<T>(true);
			if (found != null) return found;
		}
		return null;
	}

	static string S(string key) { return ACELocalizationManager.GetString(key); }

	static int Sent(string userId)
	{
		int count = 0;
		// count is read as soon as the call returns, so the result only reflects the callback if
		// it has run by then.
		Server.getUserQuestions(userId, (success, questions) => count = questions.Count);
		return count;
	}

	static SubmitQuestionTab Write(string gift, string curse)
	{
		SubmitQuestionTab tab = Get<SubmitQuestionTab>();
		Field<UIInput>(tab, "m_GiftInput").value = gift;
		Field<UIInput>(tab, "m_CurseInput").value = curse;
		tab.OnSubmitQuestionClicked();
		return tab;
	}

	[Fact]
	public void WriteQuestion_LogsInThroughFacebookBuysAndSendsIt()
	{
		Start();
		// Giving 100 coins makes the 50-coin purchase affordable; the balance is recorded
		// afterwards for the check at the end.
		WIInventory.GiveCurrency(100);
		int balance = WIInventory.Balance;
		// The stored question is trimmed, lowercased and ends with one period: " You Could Fly "
		// becomes "you could fly." and "ONLY BACKWARDS.  " becomes "only backwards.".
		SubmitQuestionTab tab = Write(" You Could Fly ", "ONLY BACKWARDS.  ");
		// Dismiss(1) accepts the buy dialog; Dismiss(0) in later tests declines it.
		Get<BuyItemDialog>().Dismiss(1);

		Assert.True(FB.IsLoggedIn);
		// The dialog reports case 1 because the user was not logged in when writing; 50 is the
		// price subtracted in the final check.
		Assert.Contains("[GA] Dialog:SubmitQuestion:Yes:case_1 50", m_Output);
		Assert.Contains(m_Output, (line) => line.StartsWith("[GA] Shop:Buy:Yes:WriteQuestion"));
		Assert.Equal(S("dialog.successfeedback.create.title"), Text(Get<MessageDialogLight>(), "m_TitleLabel"));
		Assert.Equal("", Field<UIInput>(tab, "m_GiftInput").value);
		Assert.True(UserHandler.CurrentUser.HasCreatedQuestionBefore);
		Question sent = LocalDB.Instance.UserQuestions.Find((q) => q.Gift == "you could fly.");
		Assert.Equal("only backwards.", sent.Curse);
		Assert.Equal(1, Sent(UserHandler.CurrentUser.ID));
		// the connect quest paid its reward for the login
		Assert.Equal(balance - 50 + WIQuestHandler.Instance.GetQuest<ConnectFacebookQuest>().RewardAmount, WIInventory.Balance);
	}

	[Theory]
	[InlineData("you could fly", "but shitty wings", false, "dialog.errorfeedback.unallowedwords.title")]
	[InlineData("you could fly", "", false, "dialog.errorfeedback.create.title")]
	[InlineData("you could fly", "only backwards", true, "dialog.interneterror.title")]
	public void WriteQuestion_InvalidInputShowsItsError(string gift, string curse, bool offline, string titleKey)
	{
		Start();
		if (offline) Application.internetReachability = NetworkReachability.NotReachable;
		Write(gift, curse);

		Assert.Equal(S(titleKey), Text(Get<MessageDialogLight>(), "m_TitleLabel"));
		// On every error case the buy dialog stays hidden.
		Assert.False(Get<BuyItemDialog>().IsShown);
	}

	[Theory]
	[InlineData(false, false, 1)]
	[InlineData(true, false, 2)]
	[InlineData(true, true, 3)]
	public void WriteQuestion_BuyDialogFitsTheCase(bool loggedIn, bool createdBefore, int expectedCase)
	{
		Start();
		if (loggedIn) FB.Login(null);
		UserHandler.CurrentUser.HasCreatedQuestionBefore = createdBefore;
		string title = LocalDB.Instance.BuyableWriteQuestion.Title;
		Write("you could fly", "only backwards");

		BuyItemDialog dialog = Get<BuyItemDialog>();
		Assert.Equal(S("dialog.createquestion.case" + expectedCase + ".title"), Text(dialog, "m_TitleLabel"));
		Assert.Equal(S("dialog.createquestion.case" + expectedCase + ".button"), Text(dialog, "m_ButtonTitleLabel"));
		// Showing the dialog must not change the stored title of the buyable item.
		Assert.Equal(title, LocalDB.Instance.BuyableWriteQuestion.Title);
		dialog.Dismiss(0);
		// Declining logs a "No" line for cases 1 and 2 but not for case 3.
		Assert.Equal(expectedCase != 3, m_Output.Contains("[GA] Dialog:SubmitQuestion:No:case_" + expectedCase + " 50"));
		Assert.Equal(0, Sent(UserHandler.CurrentUser.ID));
	}

	[Fact]
	public void WriteQuestion_TooFewCoinsSendsNothing()
	{
		Start();
		FB.Login(null);
		// This sets the balance to exactly 49, one under the price, whatever the start value; from
		// 120, for example, it gives −71.
		WIInventory.GiveCurrency(49 - WIInventory.Balance);
		SubmitQuestionTab tab = Write("you could fly", "only backwards");
		Get<BuyItemDialog>().Dismiss(1);

		Assert.Equal(0, Sent(UserHandler.CurrentUser.ID));
		Assert.Equal(49, WIInventory.Balance);
		Assert.False(UserHandler.CurrentUser.HasCreatedQuestionBefore);
		// After a failed purchase the input keeps its text instead of being cleared.
		Assert.Equal("you could fly", Field<UIInput>(tab, "m_GiftInput").value);
	}

	[Fact]
	public void MyQuestions_TabListsThemAndOpensTheirStats()
	{
		Start();
		UserHandler.CurrentUser.ID = "user-1";
		LocalDB.Instance.SubmitQuestion("you could sing.", "only off key.");
		OverviewScreen overview = Get<OverviewScreen>();
		overview.gameObject.SetActive(true);
		// None of the locally stored questions is approved at this point, so the approved cell
		// checked below comes from what the tab loads after the click.
		Assert.Empty(LocalDB.Instance.UserQuestions.FindAll((q) => q.IsApproved));
		// The third tab opens the question list; Run gives it time to load the cells.
		Field<List<GameObject>>(overview, "m_Tabs")[2].SendMessage("OnClick");
		Run(0.5f);

		List<QuestionTableItem> cells = new List<QuestionTableItem>(Get<QuestionTable>().GetComponentsInChildren<QuestionTableItem>());
		QuestionTableItem approved = cells.Find((c) => c.CellItem.IsApproved);
		QuestionTableItem fresh = cells.Find((c) => c.CellItem.Gift == "you could sing.");
		Assert.Equal("you could talk to animals.", Text(approved, "m_WhatIfLabel"));
		// The 72% yes here and the 28% no in the stats dialog add up to 100.
		Assert.Equal("72%", Text(approved, "m_PercentageValueLabel"));
		Assert.Equal(S("global.Yes"), Text(approved, "m_PercentageLabel"));
		Assert.Equal("only off key.", Text(fresh, "m_ButLabel"));
		// An unapproved row shows the not-approved label and hides the percentages.
		Assert.True(Field<UILabel>(fresh, "m_NotApprovedLabel").gameObject.activeSelf);
		Assert.False(Field<GameObject>(fresh, "m_PercentageLabelsParent").activeSelf);

		approved.SendMessage("OnClick");
		QuestionStatsDialog stats = Get<QuestionStatsDialog>();
		Assert.True(stats.IsShown);
		Assert.Equal("28%", Text(stats, "m_NoPercentageLabel"));
		Assert.Equal("(31)", Text(stats, "m_YesCountLabel"));
		Assert.Equal("Classic - Crazy", Text(stats, "m_ModesLabel"));
	}

	[Fact]
	public void User_IsCreatedOnPushRegistrationAndTheSameTokenLaterCreatesNone()
	{
		Start();
		User user = UserHandler.CurrentUser;
		Assert.StartsWith("user-", user.ID);
		Assert.Equal(Pushwoosh.Instance.PushToken, user.PushToken);
		// After a restart with the same push token, the user ID must stay the same.
		Restart();
		Start();

		Assert.Equal(user.ID, UserHandler.CurrentUser.ID);
	}

	[Fact]
	public void User_IsCreatedOnceTheNetworkComesBack()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		SceneBuilder.BuildScene0();
		Run(1f);
		// While offline no user exists, and the ID is "-"; after the network returns, one is
		// created within half a second.
		Assert.Equal("-", UserHandler.CurrentUser.ID);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Run(0.5f);
		Assert.StartsWith("user-", UserHandler.CurrentUser.ID);
	}

	[Fact]
	public void MyQuestions_AWrittenQuestionIsListedAfterARestart()
	{
		Start();
		LocalDB.Instance.SubmitQuestion("you could sing.", "only off key.");
		Restart();
		Start();
		// The list is refreshed explicitly after the restart before it is compared.
		LocalDB.Instance.RefreshUserQuestions();
		Assert.Equal(new[] { "you could sing." }, LocalDB.Instance.UserQuestions.ConvertAll((q) => q.Gift));
	}

	[Fact]
	public void Profile_LabelsFollowCoinsAndAnswers()
	{
		Start();
		UserListener listener = Get<UserListener>();
		listener.gameObject.SetActive(true);
		Run(0.2f);
		WIInventory.GiveCurrency(7);
		Assert.Equal(WIInventory.Balance.ToString(), Text(listener, "m_CoinsLabel"));

		Main.OnNoClicked();
		// After one No answer: No count 1, so No is 100% and Yes 0%.
		Assert.Equal("(1)", Text(listener, "m_NoCountLabel"));
		Assert.Equal("100%", Text(listener, "m_NoPercentageLabel"));
		Assert.Equal("0%", Text(listener, "m_YesPercentageLabel"));
		Assert.Equal(UserHandler.CurrentUser.Stats.NormalityPercentage + "%", Text(listener, "m_NormalityPercentageLabel"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Comments_ShowTheAnsweredQuestionUntilClosedOrPaused(bool pause)
	{
		Start();
		MainScreen main = Main;
		main.OnYesClicked();
		// The answered question's Id is part of the URL checked below.
		Question answered = Field<Question>(main, "m_LatestQuestion");
		main.OnShowCommentsClicked();
		Run(1f);

		WebViewObject view = CommentWebView.Instance.GetComponent<WebViewObject>();
		Assert.Equal("http://localhost/comments/" + answered.Id, view.Url);
		Assert.True(view.Visible);
		Assert.Same(Get<CommentsScreen>().GetComponent<ACEUIScreen>(), ACEUIScreen.CurrentScreen);

		// Pausing the app and closing the view must both hide the view, return to the main screen
		// and leave the navigation history empty.
		if (pause) EngineHost.Pause(true); else view.Close();
		Run(1f);
		Assert.False(view.Visible);
		Assert.Same(main.GetComponent<ACEUIScreen>(), ACEUIScreen.CurrentScreen);
		Assert.Empty(Field<Stack<ACEUIScreen>>(ACEApp.NavigationController, "m_History"));
	}

	[Fact]
	public void Comments_WithoutAnAnsweredQuestionStayOnMain()
	{
		Start();
		MainScreen main = Main;
		main.OnShowCommentsClicked();
		Run(1f);

		// Without an answered question no page is loaded; an error is logged instead and the main
		// screen stays current.
		Assert.DoesNotContain(m_Output, (line) => line.StartsWith("[WebView] load"));
		Assert.Same(main.GetComponent<ACEUIScreen>(), ACEUIScreen.CurrentScreen);
		Assert.Contains("[Error] Tried to show comments, but m_CurrentQuestion is null!", m_Output);
	}
}
