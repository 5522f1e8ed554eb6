// The start: builds the game's two scenes in code, the way the Unity editor's scene files would hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using ACE.Navigation;

/// <summary>
/// Builds both scenes' objects in code and wires their serialized fields by reflection through Set
/// and Get. The objects are made in a set order, and the comments in BuildMainScene rely on it.
/// Fill runs last on each root and only supplies fields still left null, so anything wired by hand
/// is kept.
/// </summary>
public static class SceneBuilder
{
	/// <summary>
	/// Root puts each root on its layer and gives its camera a culling mask of 1 &lt;&lt; layer
	/// (256 for 8, 512 for 9). Program.Refused finds a root's UICamera by that layer, so the two
	/// values must differ.
	/// </summary>
	const int MainLayer = 8, DialogLayer = 9;
	/// <summary>
	/// Only these dialog types get a YesButton that calls Dismiss(1); every other dialog has only
	/// its CloseButton.
	/// </summary>
	static readonly Type[] s_YesDialogs = { typeof(ConfirmationDialog), typeof(InputDialog), typeof(BuyItemDialog), typeof(ModeOfferDialog) };
	/// <summary>
	/// The field types Fill makes a child for: a GameObject field gets the bare child, and any
	/// other type gets that component added through Widget.
	/// </summary>
	static readonly Type[] s_Widgets = { typeof(UILabel), typeof(UISprite), typeof(UIWidget), typeof(UIInput), typeof(UIButton), typeof(GameObject) };

	/// Scene 0: LoadMainScene, which loads scene 1.
	public static void BuildScene0()
	{
		// The loader builds the main scene only for index 1 and returns whether it built anything,
		// so any other index builds nothing and returns false.
		EngineHost.SceneLoader = index => { if (index == 1) BuildScene1(); return index == 1; };
		EngineHost.BuildScene(() => Go("LoadMainScene", null, true, typeof(LoadMainScene)));
	}

	/// Scene 1: the main scene.
	public static void BuildScene1()
	{
		EngineHost.BuildScene(BuildMainScene);
	}

	static void BuildMainScene()
	{
		// singletons
		GameObject singletons = Go("Singletons", null, true);
		// Each singleton gets its own active child under Singletons, named after its type.
		foreach (Type t in new[] { typeof(ACELocalizationManager), typeof(GameSettings), typeof(ACEAudio), typeof(UserHandler), typeof(LocalDB),
			typeof(WIInventory), typeof(WIAdHandler), typeof(WIFacebookHandler), typeof(SpecialQuestionHandler), typeof(CommentWebView), typeof(Pushwoosh) })
			Go(t.Name, singletons.transform, true, t);
		GameObject quests = Go("WIQuestHandler", singletons.transform, true, typeof(WIQuestHandler));
		foreach (Type t in new[] { typeof(DailyQuestionQuest), typeof(WatchVideoQuest), typeof(ShareOnFacebookQuest), typeof(ConnectFacebookQuest) })
			Go(t.Name, quests.transform, true, t);

		// the main UI: root, camera, app, screens
		GameObject uiRoot = Root("UI Root", MainLayer);
		GameObject app = Go("ACEApp", uiRoot.transform, true, typeof(UIPanel), typeof(ACEApp));
		// Set reaches private fields through Program.FindField, which searches base types too. A
		// misspelt field name makes FindField return null, and the call then throws
		// NullReferenceException.
		Set(app.GetComponent<ACEApp>(), "m_UseFixedWith", true);
		GameObject screens = Go("Screens", app.transform, true, typeof(UIWidget));

		GameObject main = Go("Main", screens.transform, true, typeof(ACEUIScreen), typeof(ScreenMain), typeof(MainScreen));
		// the overview starts with the scene (its pages subscribe to the shop in Start); the transitions then hide it
		GameObject overview = Go("Overview", screens.transform, true, typeof(ACEUIScreen), typeof(OverviewScreen));
		// Comments and Profile start inactive, and only their transitions lead to them.
		GameObject comments = Go("Comments", screens.transform, false, typeof(ACEUIScreen), typeof(CommentsScreen));
		GameObject profile = Go("Profile", screens.transform, false, typeof(ACEUIScreen), typeof(ScreenProfile), typeof(UserListener));

		MainScreen mainScreen = main.GetComponent<MainScreen>();
		// a tap on the card brings the next question
		GameObject card = Go("QuestionCard", main.transform, true, typeof(UIWidget), typeof(BoxCollider), typeof(UIButton), typeof(ACEUIPlayAnimation));
		// A tap on the card reaches PlayAnimation through the UIButton's onClick. The two fields
		// below name the receiving object and the message to send to it.
		card.GetComponent<UIButton>().onClick.Add(new EventDelegate(card.GetComponent<ACEUIPlayAnimation>().PlayAnimation));
		Set(card.GetComponent<ACEUIPlayAnimation>(), "m_Receiver", main);
		Set(card.GetComponent<ACEUIPlayAnimation>(), "m_Message", "OnWillShowNextQuestion");
		Set(mainScreen, "m_NextQuestionAnimation", card.GetComponent<ACEUIPlayAnimation>());
		Set(mainScreen, "m_GiftLabel", Go("GiftLabel", card.transform, true, typeof(UILabel)).GetComponent<UILabel>());
		Set(mainScreen, "m_CurseLabel", Go("CurseLabel", card.transform, true, typeof(UILabel)).GetComponent<UILabel>());
		// Both toggles get group 1 from Toggle, so the vote buttons clear each other.
		Set(mainScreen, "m_UpvoteToggle", Toggle(main, "Upvote"));
		Set(mainScreen, "m_DownvoteToggle", Toggle(main, "Downvote"));
		// This transition is passed touchable false, so it gets no collider. Program.Tap then
		// refuses it, and only MainScreen's code can perform it.
		Set(mainScreen, "m_TransitionToComments", Transition(main, "ToComments", comments, NavigationDirection.Backward, false));
		Set(mainScreen, "m_TransitionToOverview", Transition(main, "ToOverview", overview, NavigationDirection.Forward));
		// Passing an event name adds an ACEGAButtonEvent whose m_ButtonName is "Yes".
		Button(main, "YesButton", mainScreen.OnYesClicked, "Yes");
		Button(main, "NoButton", mainScreen.OnNoClicked, "No");
		// Buttons returns the objects in handler order, so index 1 is ShowAdButton and index 2 is
		// ShowCommentsButton.
		List<GameObject> mainButtons = Buttons(mainScreen, "OnShareClicked", "OnShowAdClicked", "OnShowCommentsClicked");
		Set(mainScreen, "m_AdButtonGO", mainButtons[1]);
		Set(mainScreen, "m_CommentsButton", mainButtons[2].GetComponent<UIButton>());
		// The names come from Buttons' rule: OnCoinsClickedPlus becomes CoinsPlusButton and
		// OnCoinsClickedBig becomes CoinsBigButton.
		Buttons(overview.GetComponent<OverviewScreen>(), "OnCoinsClickedPlus", "OnCoinsClickedBig");

		Set(comments.GetComponent<CommentsScreen>(), "m_BackToMainTransition", Transition(comments, "BackToMain", main, NavigationDirection.Forward, false));
		Buttons(comments.GetComponent<CommentsScreen>(), "OnBackClicked");
		// The overview's own transitions are touchable, so a tap can trigger them directly.
		Transition(overview, "Back", main, NavigationDirection.Backward);
		Transition(overview, "ToProfile", profile, NavigationDirection.Forward);
		Transition(profile, "Back", overview, NavigationDirection.Backward);

		// overview tabs: shop, write a question, my questions
		GameObject shop = Go("ShopPage", overview.transform, true, typeof(ShopTab));
		Buttons(shop.GetComponent<ShopTab>(), "OnGameModeInfoClicked");
		// the shop's tables keep one mode and one colour selected
		GameModeTable modes = Table<GameModeTable, GameModeItem>(shop, "GameModeTable");
		// The colour table's cells are 150 wide; every other table uses the default of 600.
		foreach (Component table in new Component[] { modes, Table<ColorTable, ColorTableItem>(shop, "ColorTable", 150) })
		{
			Set(table, "m_Selection", ACEUITableSelectionMode.Single);
			Set(table, "m_SelectionRequired", true);
		}
		// The info button goes on the game-mode table's cell template, which Table made inactive.
		Buttons(Get<GameModeItem>(modes, "m_CellObject"), "OnInfoClicked");
		// By the naming rule OnClicked loses both its prefix and "Clicked", so this handler's
		// button is named just "Button"; OnInfoClicked becomes InfoButton.
		Buttons(Go("KidsMode", shop.transform, true, typeof(KidsMode)).GetComponent<KidsMode>(), "OnClicked", "OnInfoClicked");
		Buttons(Go("OtherGamesList", shop.transform, true, typeof(OtherGamesList)).GetComponent<OtherGamesList>(), "OnThisOrThatClicked",
			"OnSimpleTruthsClicked", "OnKidsClicked", "OnThisOrThatInfoClicked", "OnSimpleTruthsInfoClicked", "OnKidsInfoClicked");
		GameObject write = Go("WritePage", overview.transform, true, typeof(SubmitQuestionTab));
		SubmitQuestionTab writeTab = write.GetComponent<SubmitQuestionTab>();
		Set(writeTab, "m_UnallowedWords", new[] { "fuck", "shit", "bitch", "cunt" });
		// Index 1 is SubmitQuestionButton. The BuyableItem added here is later reached by Fill and
		// Nest like any other BuyableItem under the UI root.
		Set(writeTab, "m_BuyableButton", Buttons(writeTab, "OnInfoClicked", "OnSubmitQuestionClicked")[1].AddComponent<BuyableItem>());
		GameObject mine = Go("MyQuestionsPage", overview.transform, true, typeof(MyQuestionsTab));
		MyQuestionsTab myTab = mine.GetComponent<MyQuestionsTab>();
		// The true argument makes the search include inactive children.
		Set(myTab, "m_ConnectFacebookQuest", quests.GetComponentInChildren<ConnectFacebookQuest>(true));
		Set(myTab, "m_ConnectToFBButton", Buttons(myTab, "OnInfoClicked", "OnConnectFBClicked")[1].GetComponent<UIButton>());
		QuestionTable questions = Table<QuestionTable, QuestionTableItem>(mine, "QuestionTable");
		// The messages array lines up with the pages by index, so only the third tab, My
		// questions, names a message (OnTabSelected) for the receiver, mine.
		Set(overview.GetComponent<OverviewScreen>(), "m_Tabs", TabBar(overview, new[] { shop, write, mine }, mine, new[] { "", "", "OnTabSelected" }, "Shop", "Write", "My questions"));
		// made after the Overview's pages, so its Start (which hides the Overview) runs after theirs, as the editor's script
		// execution order would have it
		Go("Transitions", screens.transform, true, typeof(ACEUINavigationController));

		// the dialogs: their own root and camera, so they stay tappable while the main camera is off
		GameObject dialogRoot = Root("Dialog Root", DialogLayer);
		// Every dialog below starts inactive and carries ShownOrder, whose OnEnable records the
		// order in which the dialogs are shown.
		GameObject manager = Go("ACEDialogManager", dialogRoot.transform, true, typeof(ACEDialogManager));
		foreach (Type t in new[] { typeof(ConfirmationDialog), typeof(InputDialog), typeof(MessageDialogFull), typeof(MessageDialogLight),
			typeof(QuestionStatsDialog), typeof(AchievementDialog), typeof(BuyItemDialog), typeof(ModeOfferDialog), typeof(CoinsDialog) })
		{
			// every dialog closes with button 0; those whose callers tell a yes apart have button 1
			ACEUIDialog dialog = (ACEUIDialog)Go(t.Name, manager.transform, false, typeof(UIWidget), t, typeof(ShownOrder)).GetComponent(t);
			// The variable dialog is declared inside the loop body, so each lambda captures its
			// own dialog and not the last one built.
			Button(dialog.gameObject, "CloseButton", () => dialog.Dismiss(0));
			if (Array.IndexOf(s_YesDialogs, t) >= 0) Button(dialog.gameObject, "YesButton", () => dialog.Dismiss(1));
		}
		// The true argument is needed because the dialogs were created inactive.
		GameObject coins = manager.GetComponentInChildren<CoinsDialog>(true).gameObject;
		GameObject earn = Go("EarnPage", coins.transform, true);
		Table<QuestsTable, QuestTableItem>(earn, "QuestsTable");
		List<GameObject> streak = new List<GameObject>();
		// This makes seven streak objects, Day1 to Day7, each with a label reading "Day 1" to "Day
		// 7".
		for (int i = 1; i <= 7; i++)
		{
			GameObject day = Go("Day" + i, earn.transform, true, typeof(UIWidget));
			Go("Label", day.transform, true, typeof(UILabel)).GetComponent<UILabel>().text = "Day " + i;
			streak.Add(day);
		}
		// FieldInfo.SetValue throws ArgumentException if m_DayStreakObjects is not assignable from
		// List<GameObject>.
		Set(coins.GetComponent<CoinsDialog>(), "m_DayStreakObjects", streak);
		GameObject store = Go("StorePage", coins.transform, true);
		CoinPacksTable packs = Table<CoinPacksTable, CoinPackTableItem>(store, "CoinPacksTable");
		// The loading widget starts hidden and is handed to the coin packs table as its
		// m_LoadingWidget.
		GameObject loading = Go("LoadingWidget", store.transform, false, typeof(UIWidget));
		Go("Label", loading.transform, true, typeof(UILabel)).GetComponent<UILabel>().text = "Loading...";
		Set(packs, "m_LoadingWidget", loading.GetComponent<UIWidget>());
		// The coins dialog is its own tab receiver, and only the store tab names a message:
		// OnStoreTabSelected.
		Set(coins.GetComponent<CoinsDialog>(), "m_Tabs", TabBar(coins, new[] { earn, store }, coins, new[] { "", "OnStoreTabSelected" }, "Free coins", "Store"));

		foreach (GameObject root in new[] { singletons, uiRoot, dialogRoot })
		{
			// Fill must come before Nest, because Nest reads the children Fill creates. A field
			// Fill left null would make Nest throw at .transform.
			Fill(root);
			// what sits inside what in the row prefabs
			foreach (BuyableItem item in root.GetComponentsInChildren<BuyableItem>(true)) Nest(item, "m_SaleObject", "m_SaleLabel");
			foreach (QuestionTableItem item in root.GetComponentsInChildren<QuestionTableItem>(true)) Nest(item, "m_PercentageLabelsParent", "m_PercentageLabel", "m_PercentageValueLabel");
		}
		// the static texts of the splash and of the question row prefab
		Go("Title", Get<GameObject>(mainScreen, "m_SplashscreenGO").transform, true, typeof(UILabel)).GetComponent<UILabel>().text = "What if...?";
		// m_NotApprovedLabel is one of the children Fill made on the question cell template, so
		// this line only works after the loop above.
		Get<UILabel>(Get<QuestionTableItem>(questions, "m_CellObject"), "m_NotApprovedLabel").text = "Not approved";
	}

	// ---- building blocks ----
	static GameObject Go(string name, Transform parent, bool active, params Type[] components)
	{
		GameObject go = new GameObject(name);
		// Passing false to SetParent keeps the new object's local position, rotation and scale as
		// they are.
		if (parent != null) go.transform.SetParent(parent, false);
		// Activation is set before any component is added, so components land on an object that is
		// already active or inactive as intended.
		go.SetActive(active);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static GameObject Root(string name, int layer)
	{
		// Only the root object gets the layer; its children keep the layer of a new GameObject.
		GameObject root = Go(name, null, true, typeof(UIRoot));
		root.layer = layer;
		GameObject cam = Go("Camera", root.transform, true, typeof(Camera), typeof(UICamera));
		cam.GetComponent<Camera>().cullingMask = 1 << layer;
		return root;
	}

	static void Set(object target, string field, object value) { Program.FindField(target.GetType(), field).SetValue(target, value); }

	/// <summary>
	/// The cast throws InvalidCastException when the field's value is not a T; a null field value
	/// comes back as null.
	/// </summary>
	static T Get<T>(object target, string field) { return (T)Program.FindField(target.GetType(), field).GetValue(target); }

	static void Nest(object target, string parentField, params string[] childFields)
	{
		// Each child field's component is moved under the GameObject held in parentField, keeping
		// its local transform.
		foreach (string field in childFields) Get<Component>(target, field).transform.SetParent(Get<GameObject>(target, parentField).transform, false);
	}

	/// A vote toggle; the two share group 1, so one clears the other.
	static UIToggle Toggle(GameObject parent, string name)
	{
		UIToggle toggle = Go(name, parent.transform, true, typeof(UISprite), typeof(BoxCollider), typeof(UIToggle)).GetComponent<UIToggle>();
		toggle.group = 1;
		return toggle;
	}

	/// A button that runs onClick (and posts its GA event, if it has one).
	static GameObject Button(GameObject parent, string name, EventDelegate.Callback onClick, string eventName = null)
	{
		// The BoxCollider is what Program.Tap requires before it sends an event.
		GameObject go = Go(name, parent.transform, true, typeof(UISprite), typeof(BoxCollider), typeof(UIButton));
		go.GetComponent<UIButton>().onClick.Add(new EventDelegate(onClick));
		if (eventName != null) Set(go.AddComponent<ACEGAButtonEvent>(), "m_ButtonName", eventName);
		return go;
	}

	/// A button on the target's object for each of its handlers, named after it (OnShareClicked: ShareButton).
	static List<GameObject> Buttons(Component target, params string[] handlers)
	{
		// Each name is built by dropping the first two characters and every "Clicked":
		// OnShowAdClicked becomes ShowAdButton. CreateDelegate binds handler h on target and
		// throws if no method of that name fits EventDelegate.Callback.
		return handlers.Select(h => Button(target.gameObject, h.Substring(2).Replace("Clicked", "") + "Button",
			(EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), target, h))).ToList();
	}

	/// A transition; a touchable one has a collider (the others are performed by the screens' code).
	static ACEUINavigationTransition Transition(GameObject from, string name, GameObject to, NavigationDirection direction, bool touchable = true)
	{
		ACEUINavigationTransition t = Go(name, from.transform, true, typeof(ACEUINavigationTransition)).GetComponent<ACEUINavigationTransition>();
		// Program.Tap refuses any target without a collider, so a transition passed touchable
		// false can't be tapped.
		if (touchable) t.gameObject.AddComponent<BoxCollider>();
		Set(t, "m_TargetScreen", to.GetComponent<ACEUIScreen>());
		Set(t, "m_Direction", direction);
		return t;
	}

	/// A table with its cell template (the prefab: an inactive cell with widget, button and collider); the colour table is one row.
	static TTable Table<TTable, TCell>(GameObject parent, string name, int cellWidth = 600) where TTable : Component where TCell : Component
	{
		GameObject go = Go(name, parent.transform, true, typeof(TTable));
		// TTable's object is expected to hold a UIPanel, since it is used without a null check.
		UIPanel panel = go.GetComponent<UIPanel>();
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.width = 600;
		panel.height = 800;
		// The clip size is 600 by 800 and the centre offset is (300, -400), so the clip region
		// spans x 0 to 600 and y -800 to 0 from the table's origin.
		panel.clipOffset = new Vector2(300, -400);
		// The template cell starts inactive and is 120 high, with a width of cellWidth.
		GameObject cell = Go("Cell", go.transform, false, typeof(UIWidget), typeof(UIButton), typeof(BoxCollider), typeof(TCell));
		cell.GetComponent<UIWidget>().width = cellWidth;
		cell.GetComponent<UIWidget>().height = 120;
		TTable table = go.GetComponent<TTable>();
		Set(table, "m_CellObject", cell.GetComponent<TCell>());
		return table;
	}

	/// A tab bar: one tab item per page; returns the tab objects (what the screens send OnClick to).
	static List<GameObject> TabBar(GameObject parent, GameObject[] pages, GameObject receiver, string[] messages, params string[] titles)
	{
		GameObject bar = Go("Tabs", parent.transform, true, typeof(ACEUITabBar));
		List<GameObject> tabs = new List<GameObject>();
		ACEUITabItem[] items = new ACEUITabItem[pages.Length];
		// Page i gets Tab i, ACEUITabItem i and title i. Titles must be at least as many as pages,
		// or titles[i] throws.
		for (int i = 0; i < pages.Length; i++)
		{
			GameObject tab = Go("Tab" + i, bar.transform, true, typeof(UIWidget), typeof(BoxCollider), typeof(ACEUITabItem));
			items[i] = tab.GetComponent<ACEUITabItem>();
			UILabel label = Go("TabLabel", tab.transform, true, typeof(UILabel)).GetComponent<UILabel>();
			label.text = titles[i];
			Set(items[i], "m_TabLabel", label);
			tabs.Add(tab);
		}
		ACEUITabBar tabBar = bar.GetComponent<ACEUITabBar>();
		// m_Items, m_Pages and m_Messages are parallel arrays indexed like the tabs.
		Set(tabBar, "m_Items", items);
		Set(tabBar, "m_Pages", pages);
		Set(tabBar, "m_Receiver", receiver);
		Set(tabBar, "m_Messages", messages);
		return tabs;
	}

	/// What the prefabs hold: every null serialized widget/GameObject field of the game's components gets a child named after
	/// the field (an emitter array gets one emitter).
	static void Fill(GameObject root)
	{
		// The queue starts with every ACEMonoBehaviour under the root, inactive ones included, and
		// is worked breadth-first.
		Queue<Component> todo = new Queue<Component>(root.GetComponentsInChildren<ACEMonoBehaviour>(true));
		while (todo.Count > 0)
		{
			Component c = todo.Dequeue();
			// ACEApp's null fields are left as they are.
			if (c is ACEApp) continue;
			foreach (FieldInfo f in EngineHost.SerializedFields(c.GetType()))
			{
				// Fields already wired by Set are not null, so Fill keeps them.
				if (f.GetValue(c) != null) continue;
				Type ft = f.FieldType;
				// The child is named after the field without its first two characters, so
				// m_GiftLabel would become GiftLabel.
				if (ft == typeof(ParticleEmitter[])) f.SetValue(c, new[] { Go(f.Name.Substring(2), c.transform, true).AddComponent<ParticleEmitter>() });
				else if (Array.IndexOf(s_Widgets, ft) >= 0 || typeof(BuyableItem).IsAssignableFrom(ft))
				{
					GameObject child = Go(f.Name.Substring(2), c.transform, true);
					// A GameObject field receives the child itself; any other type receives the
					// component Widget adds to it.
					f.SetValue(c, ft == typeof(GameObject) ? (object)child : Widget(child, ft, todo));
				}
			}
		}
	}

	static Component Widget(GameObject child, Type type, Queue<Component> todo)
	{
		// A button or BuyableItem also gets a UISprite and a BoxCollider, so that taps reach it.
		if (type == typeof(UIButton) || typeof(BuyableItem).IsAssignableFrom(type)) child.AddComponent<UISprite>().gameObject.AddComponent<BoxCollider>();
		Component c = child.AddComponent(type);
		// New ACEMonoBehaviour components go back on the queue, so their own null fields get
		// filled as well. The loop ends when no new ones appear.
		if (c is ACEMonoBehaviour) todo.Enqueue(c);
		return c;
	}
}
