/*
 * Checks the quest and reward flows: the quest list in the coins dialog, the daily question streak
 * across restarts, the ad button and each ad provider, sharing and inviting. The constructor
 * starts the scene, so every test begins with the first question shown. The helpers count printed
 * lines, find quests through the quest handler, and find rows of the quest table by their title
 * label. Days passing are simulated by Restart, then an edit of the save file, then Start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class QuestTests : SceneTest
{
	public QuestTests() { Start(); }

	/// <summary>Moves the daily quest's saved day back, as if that many days had passed (between Restart and Start).</summary>
	void MoveSavedDayBack(int days)
	{
		// This edits the common save file directly, so it must run after Restart has written the
		// file and before Start reads it. Example: a saved day of 100 moved back by 2 becomes 98,
		// which is one missed day for the streak.
		string path = Path.Combine(m_Dir, ACEStorage.CommonStorageFilename);
		JObject saved = JObject.Parse(File.ReadAllText(path));
		saved["DailyQuestionQuest.m_LastDay"] = (int)saved["DailyQuestionQuest.m_LastDay"] - days;
		File.WriteAllText(path, saved.ToString());
	}

	/// <summary>
	/// Matches the text anywhere in a line, so a fragment such as "Completed:DailyQuestionQuest"
	/// matches whatever prefix the log adds.
	/// </summary>
	int Count(string text) { return m_Output.Count(l => l.Contains(text)); }

	static T Get<T>() where T : Quest { return WIQuestHandler.Instance.GetQuest<T>(); }

	static string Child(Component row, string child)
	{
		return row.GetComponentsInChildren<UILabel>().First(l => l.name == child).text;
	}

	static QuestTableItem Row(string title)
	{
		// Skips rows with no bound CellItem and returns null when no bound row has the title.
		return Object.FindObjectsOfType<QuestTableItem>().FirstOrDefault(r => r.CellItem != null && Child(r, "TitleLabel") == title);
	}

	[Fact]
	public void QuestListShowsTheVisibleQuestsAndATapRunsAnAvailableOne()
	{
		// Showing with 0 is expected to open the quest list. A second of frames lets the table
		// fill; the daily quest is not listed.
		ACEDialogManager.Instance.GetDialog<CoinsDialog>().Show(0);
		Run(1f);
		Assert.NotNull(Row("Watch a video"));
		Assert.Null(Row("Daily question"));
		QuestTableItem row = Row("Connect Facebook");
		Assert.Equal("Connect with Facebook once for 50 coins.", Child(row, "DescriptionLabel"));
		Assert.Equal("+50¶", Child(row, "CostLabel"));
		Assert.Equal("icon_quest_facebook", row.GetComponentsInChildren<UISprite>().First(s => s.name == "IconSprite").spriteName);
		Assert.True(row.Button.enabled);
		int balance = WIInventory.Balance;

		// SendMessage calls OnClick on the row directly, without the host's tap checks.
		row.gameObject.SendMessage("OnClick");
		Run(0.5f);

		Assert.Equal(1, Count("[GA] General:Button:Item:Quest:ConnectFacebookQuest"));
		Assert.True(FB.IsLoggedIn);
		Assert.True(UserHandler.CurrentUser.HasConnectedAccount);
		Assert.Equal(balance + 50, WIInventory.Balance);
		Assert.Equal(1, Count("[GA] Social:Connect:Facebook 50"));
		row = Row("Connect Facebook");
		// After completion the row stays listed, but its button is disabled and faded to an alpha
		// of 0.8.
		Assert.False(row.Button.enabled);
		Assert.Equal(0.8f, row.Widget.alpha);

		// logged in: no second login; the unavailable quest pays nothing
		bool ran = false;
		// When already logged in, the required action is expected to succeed at once with no
		// second login line. Clicking the completed quest again leaves the balance unchanged.
		WIFacebookHandler.Instance.PerformFBRequiredAction(ok => ran = ok);
		Assert.True(ran);
		Assert.Equal(1, Count("[FB] Login"));
		Get<ConnectFacebookQuest>().Click();
		Assert.Equal(balance + 50, WIInventory.Balance);
	}

	[Fact]
	public void TheFirstAnswerOfADayPaysTheDailyRewardTheStreakSurvivesARestartAndAMissedDayStartsItAgain()
	{
		// The first click completes the quest for day one. Moving the saved day back by 1 makes
		// the next answer the first one of a new day, so completions reach 2 and the streak
		// reaches 2. The balance check is only a lower bound of 20.
		Get<DailyQuestionQuest>().Click();
		Restart();
		MoveSavedDayBack(1);
		Start();
		int before = WIInventory.Balance;
		Main.OnYesClicked();

		Assert.Equal(2, Count("Completed:DailyQuestionQuest"));
		Assert.True(WIInventory.Balance >= before + 20);
		Assert.Equal(2, Get<DailyQuestionQuest>().CurrentDailyConsecutiveCount);

		// A restart on the same day keeps the streak at 2. Moving back 2 days misses one day,
		// which resets the streak to 0, and the next click starts it over at 1.
		Restart();
		Start();
		Assert.Equal(2, Get<DailyQuestionQuest>().CurrentDailyConsecutiveCount);
		Restart();
		MoveSavedDayBack(2);
		Start();
		DailyQuestionQuest daily = Get<DailyQuestionQuest>();
		Assert.Equal(0, daily.CurrentDailyConsecutiveCount);
		daily.Click();
		Assert.Equal(1, daily.CurrentDailyConsecutiveCount);
	}

	[Fact]
	public void LaterAnswersOfTheSameDayPayNothing()
	{
		DailyQuestionQuest daily = Get<DailyQuestionQuest>();
		daily.Click();
		int balance = WIInventory.Balance;
		daily.Click();
		Assert.Equal(balance, WIInventory.Balance);
		Assert.Equal(1, Count("Completed:DailyQuestionQuest"));
		Assert.Equal(1, daily.CurrentDailyConsecutiveCount);
	}

	[Fact]
	public void TheAdButtonShowsAVideoAndAWatchedVideoPays()
	{
		MainScreen main = Main;
		Assert.True(Field<GameObject>(main, "m_AdButtonGO").activeSelf);
		int balance = WIInventory.Balance;

		// While online, one video pays 5 and completes the watch-video quest once.
		main.OnShowAdClicked();

		Assert.Equal(balance + 5, WIInventory.Balance);
		Assert.Equal(1, Count("Completed:WatchVideoQuest"));

		// offline no ad loads again: once the loaded ones are shown, none is left and the button hides
		Application.internetReachability = NetworkReachability.NotReachable;
		// The fifth show while offline pays nothing, and after the next-question animation the ad
		// button is hidden. Back online, half a second of frames makes a video available again.
		for (int i = 0; i < 4; i++) { main.OnShowAdClicked(); Run(0.5f); }
		balance = WIInventory.Balance;
		main.OnShowAdClicked();
		Field<ACEUIPlayAnimation>(main, "m_NextQuestionAnimation").PlayAnimation();
		Run(0.5f);
		Assert.Equal(balance, WIInventory.Balance);
		Assert.False(Field<GameObject>(main, "m_AdButtonGO").activeSelf);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Run(0.5f);
		Assert.True(WIAdHandler.IsAdAvailable(WIAdHandler.AdType.Video));
	}

	[Fact]
	public void SharingUploadsTheScreenshotWithTheTypedMessageAndPaysOnceADay()
	{
		MainScreen main = Main;
		InputDialog dialog = ACEDialogManager.Instance.GetDialog<InputDialog>();
		// Logs in first, so sharing goes straight to the input dialog.
		WIFacebookHandler.Instance.PerformFBRequiredAction(ok => { });
		int balance = WIInventory.Balance;
		main.OnShareClicked();
		Run(0.1f);
		dialog.GetComponentInChildren<UIInput>().value = "what a question";
		// Dismiss(1) confirms with the typed text. The upload line carries the screenshot size and
		// that text, and the share pays 15. A second share dismissed with 0 uploads nothing more
		// and reports 0.
		dialog.Dismiss(1);

		Assert.Equal(1, Count("[FB] UploadPhoto 640x1136 what a question"));
		Assert.Equal(1, Count("[GA] Social:Share:Yes:Facebook 15"));
		Assert.Equal(balance + 15, WIInventory.Balance);

		main.OnShareClicked();
		Run(0.1f);
		dialog.Dismiss(0);
		Assert.Equal(1, Count("[FB] UploadPhoto"));
		Assert.Equal(1, Count("[GA] Social:Share:No:Facebook 0"));
	}

	[Fact]
	public void InvitingReportsHowManyFriendsWereInvited()
	{
		int invited = -1;
		// The invite callback is expected to receive 3.
		WIFacebookHandler.Instance.InviteFriends(n => invited = n);
		Assert.Equal(3, invited);
	}

	[Fact]
	public void EachAdProviderShowsItsAdAndItsFinishReachesTheCallerOnce()
	{
		// Caches every ad type, then calls the lower-level showAd once per provider. The expected
		// list fixes the order and the results: only the interstitial is not reward eligible, and
		// only the offerwall reports an amount, 10. The rewarded-video line must appear once in
		// all.
		WIAdHandler.CacheAds();
		foreach (WIAdHandler.AdType type in Enum.GetValues(typeof(WIAdHandler.AdType)))
			Assert.True(WIAdHandler.IsAdAvailable(type));
		var results = new List<string>();
		WIAdHandler.ShowAd(WIAdHandler.AdType.Video, r => results.Add("video " + r.IsRewardEligible));
		foreach (WIAdHandler.AdProvider provider in new[] { WIAdHandler.AdProvider.ChartboostVideo, WIAdHandler.AdProvider.AdColony,
			WIAdHandler.AdProvider.Vungle, WIAdHandler.AdProvider.ChartboostInterstitial, WIAdHandler.AdProvider.SupersonicOfferwall })
			WIAdHandler.showAd(provider, r => results.Add(provider + " " + r.IsRewardEligible + (r.RewardAmount > 0 ? " " + r.RewardAmount : "")));

		Assert.Equal(new[] { "video True", "ChartboostVideo True", "AdColony True", "Vungle True", "ChartboostInterstitial False", "SupersonicOfferwall True 10" }, results);
		Assert.Equal(1, Count("[AppGrade] rewarded video watched"));
	}

	[Fact]
	public void NoAdIsShownBeforeTheAdHandlerHasInitialized()
	{
		// Clears the private static init flag through reflection and rebuilds the scene. After
		// three frames of 0.1 s the rewarded video reports ready, but the handler reports no video
		// and ShowAd never calls back. A further second of frames makes a video available.
		typeof(WIAdHandler).GetField("m_HasInitializedAdHandler", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		EngineHost.Reset();
		SceneBuilder.BuildScene0();
		for (int i = 0; i < 3; i++) EngineHost.Frame(0.1f);
		bool called = false;
		Assert.True(AppGradeServices.IsReadyRewardedVideo());
		Assert.False(WIAdHandler.IsAdAvailable(WIAdHandler.AdType.Video));
		WIAdHandler.ShowAd(WIAdHandler.AdType.Video, r => called = true);
		Assert.False(called);

		Run(1f);
		Assert.True(WIAdHandler.IsAdAvailable(WIAdHandler.AdType.Video));
	}

	[Fact]
	public void AFinishedAdsCallbackIsNotCalledAgainByTheNextAd()
	{
		// The video's callback must run exactly once. Showing an interstitial next with a null
		// callback must not call it again.
		WIAdHandler.CacheAds();
		int calls = 0;
		WIAdHandler.ShowAd(WIAdHandler.AdType.Video, r => calls++);
		WIAdHandler.ShowAd(WIAdHandler.AdType.Interstitial, null);
		Assert.Equal(1, calls);
		Assert.Equal(1, Count("[Chartboost] interstitial shown"));
	}
}
