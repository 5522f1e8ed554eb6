using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class UserTests : IDisposable
{
	readonly List<string> m_Output = new List<string>();
	readonly string m_Dir = Path.Combine(Path.GetTempPath(), "user-" + Guid.NewGuid().ToString("N"));

	public UserTests()
	{
		EngineHost.Reset();
		Directory.CreateDirectory(m_Dir);
		Application.persistentDataPath = m_Dir;
		UserHandler.CurrentUser = new User();
		EngineHost.Output += m_Output.Add;
	}

	public void Dispose()
	{
		EngineHost.Output -= m_Output.Add;
		EngineHost.Reset();
	}

	static T Field<T>(object target, string name)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(target);
		}
		throw new MissingFieldException(name);
	}

	static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += 0.1f) EngineHost.Frame(0.1f);
	}

	static void Start()
	{
		SceneBuilder.BuildScene0();
		Run(4f);
	}

	/// <summary>The scene's component, inactive ones too.</summary>
	static T Get<T>() where T : Component
	{
		foreach (UIRoot root in Object.FindObjectsOfType<UIRoot>())
		{
			T found = root.GetComponentInChildren<T>(true);
			if (found != null) return found;
		}
		return null;
	}

	static string Title(ACEUIDialog dialog) { return Field<UILabel>(dialog, "m_TitleLabel").text; }

	static string S(string key) { return ACELocalizationManager.GetString(key); }

	static int Sent(string userId)
	{
		int count = 0;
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
		WIInventory.GiveCurrency(100);
		int balance = WIInventory.Balance;
		SubmitQuestionTab tab = Write(" You Could Fly ", "ONLY BACKWARDS");
		Get<BuyItemDialog>().Dismiss(1);

		Assert.True(FB.IsLoggedIn);
		Assert.Contains("[GA] Dialog:SubmitQuestion:Yes:case_1 50", m_Output);
		Assert.Equal(S("dialog.successfeedback.create.title"), Title(Get<MessageDialogLight>()));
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

		Assert.Equal(S(titleKey), Title(Get<MessageDialogLight>()));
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
		Assert.Equal(S("dialog.createquestion.case" + expectedCase + ".title"), Title(dialog));
		Assert.Equal(S("dialog.createquestion.case" + expectedCase + ".button"), Field<UILabel>(dialog, "m_ButtonTitleLabel").text);
		Assert.Equal(title, LocalDB.Instance.BuyableWriteQuestion.Title);
		dialog.Dismiss(0);
		Assert.Equal(expectedCase != 3, m_Output.Contains("[GA] Dialog:SubmitQuestion:No:case_" + expectedCase + " 50"));
		Assert.Equal(0, Sent(UserHandler.CurrentUser.ID));
	}

	[Fact]
	public void WriteQuestion_TooFewCoinsSendsNothing()
	{
		Start();
		FB.Login(null);
		WIInventory.GiveCurrency(49 - WIInventory.Balance);
		SubmitQuestionTab tab = Write("you could fly", "only backwards");
		Get<BuyItemDialog>().Dismiss(1);

		Assert.Equal(0, Sent(UserHandler.CurrentUser.ID));
		Assert.Equal(49, WIInventory.Balance);
		Assert.False(UserHandler.CurrentUser.HasCreatedQuestionBefore);
		Assert.Equal("you could fly", Field<UIInput>(tab, "m_GiftInput").value);
	}

	[Fact]
	public void WriteQuestion_TextEndsWithOneFullStop()
	{
		Start();
		FB.Login(null);
		UserHandler.CurrentUser.HasCreatedQuestionBefore = true;
		WIInventory.GiveCurrency(100);
		Write("  Walk On Water.  ", "Sink.");
		Get<BuyItemDialog>().Dismiss(1);

		Question sent = LocalDB.Instance.UserQuestions[LocalDB.Instance.UserQuestions.Count - 1];
		Assert.Equal("walk on water.", sent.Gift);
		Assert.Equal("sink.", sent.Curse);
	}

	[Fact]
	public void MyQuestions_TabListsThemAndOpensTheirStats()
	{
		Start();
		UserHandler.CurrentUser.ID = "user-1";
		LocalDB.Instance.SubmitQuestion("you could sing.", "only off key.");
		OverviewScreen overview = Get<OverviewScreen>();
		overview.gameObject.SetActive(true);
		Assert.Empty(LocalDB.Instance.UserQuestions.FindAll((q) => q.IsApproved));
		Field<List<GameObject>>(overview, "m_Tabs")[2].SendMessage("OnClick");
		Run(0.5f);

		List<QuestionTableItem> cells = new List<QuestionTableItem>(Get<QuestionTable>().GetComponentsInChildren<QuestionTableItem>());
		QuestionTableItem approved = cells.Find((c) => c.CellItem.IsApproved);
		QuestionTableItem fresh = cells.Find((c) => c.CellItem.Gift == "you could sing.");
		Assert.Equal("you could talk to animals.", Field<UILabel>(approved, "m_WhatIfLabel").text);
		Assert.Equal("72%", Field<UILabel>(approved, "m_PercentageValueLabel").text);
		Assert.Equal(S("global.Yes"), Field<UILabel>(approved, "m_PercentageLabel").text);
		Assert.Equal("only off key.", Field<UILabel>(fresh, "m_ButLabel").text);
		Assert.True(Field<UILabel>(fresh, "m_NotApprovedLabel").gameObject.activeSelf);
		Assert.False(Field<GameObject>(fresh, "m_PercentageLabelsParent").activeSelf);

		approved.SendMessage("OnClick");
		QuestionStatsDialog stats = Get<QuestionStatsDialog>();
		Assert.True(stats.IsShown);
		Assert.Equal("28%", Field<UILabel>(stats, "m_NoPercentageLabel").text);
		Assert.Equal("(31)", Field<UILabel>(stats, "m_YesCountLabel").text);
		Assert.Equal("Classic - Crazy", Field<UILabel>(stats, "m_ModesLabel").text);
	}

	[Fact]
	public void User_IsCreatedOnPushRegistrationAndConnectedOnFacebookLogin()
	{
		Start();
		User user = UserHandler.CurrentUser;
		Assert.StartsWith("user-", user.ID);
		Assert.Equal(Pushwoosh.Instance.PushToken, user.PushToken);

		Get<MyQuestionsTab>().OnConnectFBClicked();
		Assert.True(user.HasConnectedAccount);
	}

	[Fact]
	public void User_SamePushTokenLaterCreatesNoUser()
	{
		Start();
		string id = UserHandler.CurrentUser.ID;
		EngineHost.Pause(true);
		EngineHost.Reset();
		UserHandler.CurrentUser = new User();
		Start();

		Assert.Equal(id, UserHandler.CurrentUser.ID);
	}

	[Fact]
	public void Profile_LabelsFollowCoinsAndAnswers()
	{
		Start();
		UserListener listener = Get<UserListener>();
		listener.gameObject.SetActive(true);
		Run(0.2f);
		WIInventory.GiveCurrency(7);
		Assert.Equal(WIInventory.Balance.ToString(), Field<UILabel>(listener, "m_CoinsLabel").text);

		Object.FindObjectOfType<MainScreen>().OnNoClicked();
		Assert.Equal("(1)", Field<UILabel>(listener, "m_NoCountLabel").text);
		Assert.Equal("100%", Field<UILabel>(listener, "m_NoPercentageLabel").text);
		Assert.Equal("0%", Field<UILabel>(listener, "m_YesPercentageLabel").text);
		Assert.Equal(UserHandler.CurrentUser.Stats.NormalityPercentage + "%", Field<UILabel>(listener, "m_NormalityPercentageLabel").text);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Comments_ShowTheAnsweredQuestionUntilClosedOrPaused(bool pause)
	{
		Start();
		MainScreen main = Object.FindObjectOfType<MainScreen>();
		main.OnYesClicked();
		Question answered = Field<Question>(main, "m_LatestQuestion");
		main.OnShowCommentsClicked();
		Run(1f);

		WebViewObject view = CommentWebView.Instance.GetComponent<WebViewObject>();
		Assert.Equal("http://localhost/comments/" + answered.Id, view.Url);
		Assert.True(view.Visible);
		Assert.Same(Get<CommentsScreen>().GetComponent<ACEUIScreen>(), ACEUIScreen.CurrentScreen);

		if (pause) EngineHost.Pause(true); else view.Close();
		Run(1f);
		Assert.False(view.Visible);
		Assert.Same(main.GetComponent<ACEUIScreen>(), ACEUIScreen.CurrentScreen);
		Assert.Empty(ACEUINavigationController.Current.History);
	}

	[Fact]
	public void Comments_WithoutAnAnsweredQuestionStayOnMain()
	{
		Start();
		MainScreen main = Object.FindObjectOfType<MainScreen>();
		main.OnShowCommentsClicked();
		Run(1f);

		Assert.DoesNotContain(m_Output, (line) => line.StartsWith("[WebView] load"));
		Assert.Same(main.GetComponent<ACEUIScreen>(), ACEUIScreen.CurrentScreen);
		Assert.Contains("[Error] Tried to show comments, but m_CurrentQuestion is null!", m_Output);
	}
}
