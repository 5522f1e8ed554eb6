using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using ACE.Extensions.PushwooshHelper;
using ACE.Extensions.Unity;
using ACE.UI.Layout;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class CoreTests : SceneTest
{
	/// <summary>
	/// Registers OnSave and OnLoad with ACEStorage on construction; OnLoad fills Question from the
	/// key "q".
	/// </summary>
	class Keeper : IStorable
	{
		public Question Question;
		public Keeper() { ACEStorage.RegisterSavingListener(OnSave); ACEStorage.RegisterLoadedListener(OnLoad); }
		public void OnSave(string filename) { ACEStorage.SetValue(Question, "q", this); }
		public void OnLoad(string filename) { ACEStorage.GetAndSetValue("q", this, ref Question); }
	}

	/// <summary>
	/// The C# CallerFilePath attribute supplies this source file's path when the argument is
	/// omitted; the key test climbs two folders from it.
	/// </summary>
	static string SourcePath([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }
	/// <summary>
	/// Lets a test start from hand-made or broken storage contents.
	/// </summary>
	void WriteCommon(string text) { File.WriteAllText(Path.Combine(m_Dir, ACEStorage.CommonStorageFilename), text); }

	[Fact]
	public void SettingsSurviveARestart()
	{
		GameSettings.Instance.GameColor = new BuyableColor { Id = "orange", Color = "ff9408" };
		GameSettings.Instance.GameMode = new BuyableMode { Id = "crazy", Title = "Crazy" };
		ACEAudio.MusicVolume = 0.8f;
		ACEAudio.EffectVolume = 0.3f;
		Restart();
		Assert.Equal("orange", GameSettings.Instance.GameColor.Id);
		Color theme = GameSettings.Instance.ThemeColor;
		// The colour ff9408 as fractions of 255: 255 gives 1, 0x94 = 148 gives 0.58 and 8 gives
		// 0.03, to two decimals.
		Assert.Equal(1f, theme.r, 2); Assert.Equal(0.58f, theme.g, 2); Assert.Equal(0.03f, theme.b, 2);
		Assert.Equal("crazy", GameSettings.Instance.GameMode.Id);
		Assert.Equal("Crazy", GameSettings.Instance.ModeTitle);
		Assert.Equal(0.8f, ACEAudio.MusicVolume);
		Assert.Equal(0.3f, ACEAudio.EffectVolume);
		Assert.Equal(0.4f, ACEAudio.MusicSource.volume, 3);
	}

	[Fact]
	public void CallOnceCallsANewListenerRightAwayThenOnEachChange()
	{
		List<object> values = new List<object>();
		// Passing true makes the listener fire at once with the current title, empty here, then
		// once for each change.
		GameSettings.Instance.RegisterListener("ModeTitle", (name, value) => values.Add(value), true);
		Assert.Equal(new object[] { "" }, values);
		GameSettings.Instance.GameMode = new BuyableMode { Title = "Crazy" };
		Assert.Equal(new object[] { "", "Crazy" }, values);
	}

	[Fact]
	public void ACorruptFileLoadsNothingAndLogsAnError()
	{
		WriteCommon("{ not json");
		Assert.Null(new Keeper().Question);
		Assert.Contains(m_Output, l => l.StartsWith("[Error] ACEStorage: nothing loaded"));
	}

	[Fact]
	public void ACorruptValueIsSkippedAndTheOthersLoad()
	{
		WriteCommon("{\"ACEAudio.MusicVolume\": \"loud\", \"ACEAudio.EffectVolume\": 0.25}");
		Assert.Equal(0.25f, ACEAudio.EffectVolume);
		// The unreadable "loud" entry leaves MusicVolume at 1, while the valid EffectVolume entry
		// still loads.
		Assert.Equal(1f, ACEAudio.MusicVolume);
		Assert.Contains(m_Output, l => l.StartsWith("[Error] ACEStorage: can't read 'MusicVolume'"));
	}

	[Fact]
	public void MusicFadesEndWhereTheySay()
	{
		// Two one-minute clips (44100 * 60 samples at 44100 Hz), so neither ends during the 2.9 s
		// run below.
		AudioClip a = AudioClip.Create("a", 44100 * 60, 1, 44100, false), b = AudioClip.Create("b", 44100 * 60, 1, 44100, false);
		ACEAudio.PlayMusic(a);
		ACEAudio.FadeInMusic(b, 1f);
		Run(0.6f);
		Assert.Same(b, ACEAudio.MusicSource.clip);
		Run(0.6f);
		Assert.Equal(0.5f, ACEAudio.MusicSource.volume, 3);
		ACEAudio.FadeMusicOut(1f);
		// 1.1 s outlasts the 1 s fade-out, so the music should have stopped at volume 0.
		Run(1.1f);
		Assert.False(ACEAudio.IsMusicPlaying);
		Assert.Equal(0f, ACEAudio.MusicSource.volume, 3);
		bool done = false;
		ACEAudio.FadeMusic(0.7f, 0.5f, () => done = true);
		Run(0.6f);
		Assert.True(done);
		Assert.Equal(0.7f, ACEAudio.MusicSource.volume, 3);
	}

	[Fact]
	public void AppFitsTheScreenAndTracksPressesAndFrames()
	{
		UIRoot root = new GameObject("UI Root").AddComponent<UIRoot>();
		GameObject go = root.gameObject.AddChild("App");
		// The object stays inactive while ACEApp is added and set up, so Awake and OnEnable run
		// only when SetActive(true) syncs it.
		go.SetActive(false);
		ACEApp app = go.AddComponent<ACEApp>();
		SetField(app, "m_UseFixedWith", true);
		UILabel fps = go.AddChild<UILabel>("FPS");
		SetField(app, "m_FPSLabel", fps);
		Screen.width = 1080; Screen.height = 1920;
		go.SetActive(true);
		Assert.Same(app, ACEApp.Instance);
		Assert.Equal(568, root.manualHeight);
		Assert.Equal(60, Application.targetFrameRate);
		Run(2.1f);
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal("10", fps.text);
		List<string> events = new List<string>();
		ACE.Application.OnPress press = p => events.Add("press " + p);
		ACE.Application.OnDrag drag = d => events.Add("drag " + d.y);
		ACEApp.onPress += press; ACEApp.onDrag += drag;
		try
		{
			// SendMessage with a value reaches the one-parameter OnPress and OnDrag. The finally
			// removes the handlers so these static events don't outlive the test.
			go.SendMessage("OnPress", true);
			go.SendMessage("OnDrag", new Vector2(0, 5));
		}
		finally { ACEApp.onPress -= press; ACEApp.onDrag -= drag; }
		Assert.Equal(new[] { "press True", "drag 5" }, events);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Same(go.transform, ACEApp.Screens.transform.parent);
	}

	[Fact]
	public void AConstraintAnchorsTheChosenSides()
	{
		UIWidget parent = new GameObject("Parent").AddComponent<UIWidget>();
		parent.width = 400; parent.height = 200;
		GameObject go = parent.gameObject.AddChild("Child");
		go.SetActive(false);
		UIWidget child = go.AddComponent<UIWidget>();
		child.width = 50; child.height = 50;
		ACEUIConstraint constraint = go.AddComponent<ACEUIConstraint>();
		SetField(constraint, "m_Left", true); SetField(constraint, "m_Right", true); SetField(constraint, "m_RightOffset", -20f);
		go.SetActive(true);
		// Left and right are anchored with a right offset of -20, so the width is 400 - 20 = 380
		// and the centre moves left by half of 20, to -10.
		Assert.Equal(380, child.width);
		Assert.Equal(50, child.height);
		Assert.Equal(-10f, go.transform.localPosition.x);
		Assert.True(child.IsConstrained(ConstraintAttribute.Left));
		Assert.False(child.IsConstrained(ConstraintAttribute.Top));
		parent.width = 600;
		// Once the parent widens to 600, the anchors are reapplied, giving 600 - 20 = 580.
		ACEUIConstraintHandler.UpdateAllConstraints(false);
		Assert.Equal(580, child.width);
	}

	[Fact]
	public void StringsAreFormattedAndAMissingKeyGivesTheKey()
	{
		Assert.Equal("40% said No", ACELocalizationManager.GetString("main.button.saidyesorno", 40, "No"));
		Assert.Equal("Level 3!", ACELocalizedString.GetString("dialog.achievement.title", 3));
		Assert.Equal("en", ACELocalizationManager.Instance.CurrentLanguage.LanguageCode);
		Assert.Equal("no.such.key", ACELocalizedString.GetString("no.such.key"));
		Assert.Contains("[Warning] Missing string: no.such.key", m_Output);
	}

	[Fact]
	public void EveryKeySrcAsksForIsInTheStringsOnce()
	{
		// Parsing with duplicate names set to Error throws, and so fails the test, if any key
		// appears twice.
		using (StreamReader strings = new StreamReader(typeof(ACELanguage).Assembly.GetManifestResourceStream("strings.en.json")))
			Newtonsoft.Json.Linq.JObject.Parse(strings.ReadToEnd(), new Newtonsoft.Json.Linq.JsonLoadSettings { DuplicatePropertyNameHandling = Newtonsoft.Json.Linq.DuplicatePropertyNameHandling.Error });
		string dir = Path.GetDirectoryName(Path.GetDirectoryName(SourcePath()));
		// Every literal key in a GetString("...") call under src must give something other than
		// itself, meaning the key exists.
		foreach (string file in Directory.GetFiles(Path.Combine(dir, "src"), "*.cs", SearchOption.AllDirectories))
			foreach (Match m in Regex.Matches(File.ReadAllText(file), "GetString\\(\"([^\"]+)\"\\s*[,)]"))
				Assert.NotEqual(m.Groups[1].Value, ACELocalizedString.GetString(m.Groups[1].Value));
	}

	[Fact]
	public void EventsReachGAWithTheirHierarchyAndValue()
	{
		BuyableMode mode = new BuyableMode { Name = "Crazy" };
		// A price of 200 at 25% off is expected as the event value 150 (200 * 0.75).
		ACEGAWrapper.PostEvent(new WIEvent.Shop.Buy(new BuyableColor { Name = "Orange", Price = 200, SalePercent = 25 }, true));
		ACEGAWrapper.PostEvent(new WIEvent.Game.Answer(new Question(), mode, false));
		ACEGAWrapper.PostEvent(new WIEvent.Game.Vote(new Question(), mode, QuestionAnswerAndVote.VoteType.UpVote));
		ACEGAWrapper.PostEvent(new WIEvent.Dialog.SubmitQuestion(2, 50));
		ACEGAWrapper.PostEvent(new WIEvent.Social.Share(WIEvent.Social.Network.Facebook, true, 5));
		ACEGAWrapper.PostEvent(new WIEvent.Social.Invite(WIEvent.Social.Network.Facebook, 3));
		GameObject button = new GameObject("Button");
		SetField(button.AddComponent<ACEGAButtonEvent>(), "m_ButtonName", "Share");
		button.SendMessage("OnClick");
		Assert.Equal(new[] { "[GA] Shop:Buy:Yes:Color:Orange 150", "[GA] Game:Answer:No:Crazy", "[GA] Game:Vote:Up:Crazy",
			"[GA] Dialog:SubmitQuestion:Total:case_2 50", "[GA] Social:Share:Yes:Facebook 5", "[GA] Social:Invite:Facebook 3",
			"[GA] General:Button:Share" }, m_Output.FindAll(l => l.StartsWith("[GA]")));
	}
}
