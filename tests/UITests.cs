using System.Collections.Generic;
using System.Linq;
using ACE.Extensions.Unity;
using ACE.Navigation;
using UnityEngine;
using Xunit;

public class UITestCell : ACEUITableCell
{
	public string Text;

	protected override void SetupCell(object item)
	{
		base.SetupCell(item);
		Text = (string)item;
	}
}

public class UITestTable : ACEUITable<UITestCell>
{
	public List<string> Items = new List<string>();
	public List<string> Log = new List<string>();

	protected override void Start()
	{
		base.Start();
		Reload();
	}

	protected override int RequestsNumberOfCells(ACEUITable<UITestCell> table) { return Items.Count; }
	protected override int RequestsNumberOfRows(ACEUITable<UITestCell> table) { return Items.Count; }
	protected override int RequestsNumberOfColumns(ACEUITable<UITestCell> table) { return 1; }
	protected override void RequestsSetupCell(ACEUITable<UITestCell> table, UITestCell cell, ACEIndexPath cellIndex, bool isVisible) { cell.CellItem = Items[cellIndex.index]; }
	protected override void OnCellClicked(ACEUITable<UITestCell> table, UITestCell cell, ACEIndexPath cellIndex) { Log.Add("clicked " + cellIndex.index); }
	protected override void OnCellSelected(ACEUITable<UITestCell> table, UITestCell cell, ACEIndexPath cellIndex) { Log.Add("selected " + cellIndex.index); }
	protected override void OnCellDeselected(ACEUITable<UITestCell> table, UITestCell cell, ACEIndexPath cellIndex) { Log.Add("deselected " + cellIndex.index); }
}

public class UITestDialog : MessageDialogLight
{
	public List<string> Log = new List<string>();
	public override void OnWillAppear() { Log.Add("WillAppear " + gameObject.activeSelf); }
	public override void OnDidAppear() { Log.Add("DidAppear " + gameObject.activeSelf); }
	public override void OnWillDismiss() { Log.Add("WillDismiss " + gameObject.activeSelf); }
	public override void OnDidDismiss() { Log.Add("DidDismiss " + gameObject.activeSelf); }
}

public class UITestRecorder : MonoBehaviour, IACEScreen
{
	public List<string> Log = new List<string>();
	public void OnScreenWillAppear(ACETransitionParameter p) { Log.Add(name + " WillAppear " + p.Get<string>()); }
	public void OnScreenDidAppear(ACETransitionParameter p) { Log.Add(name + " DidAppear"); }
	public void OnScreenWillDisappear(ACETransitionParameter p) { Log.Add(name + " WillDisappear"); }
	public void OnScreenDidDisappear(ACETransitionParameter p) { Log.Add(name + " DidDisappear"); }
	void OnTabSelected() { Log.Add("OnTabSelected"); }
	void OnWillShowNextQuestion() { Log.Add("OnWillShowNextQuestion"); }
}

[Collection("Engine")]
public class UITests : SceneTest
{
	/// <summary>10 items of 100 high in a 200 x 300 panel; frames until the Loom setup ran.</summary>
	static UITestTable BuildTable(ACEUITableSelectionMode mode, bool required)
	{
		GameObject template = new GameObject("Cell");
		template.SetActive(false);
		UIWidget widget = template.AddComponent<UIWidget>();
		widget.width = 200;
		widget.height = 100;
		template.AddComponent<UITestCell>();

		GameObject go = new GameObject("Table");
		go.SetActive(false);
		UIPanel panel = go.AddComponent<UIPanel>();
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.width = 200;
		panel.height = 300;
		panel.clipOffset = new Vector2(100, -150);
		go.AddComponent<UIScrollView>();
		UITestTable table = go.AddComponent<UITestTable>();
		for (int i = 0; i < 10; i++) table.Items.Add("item" + i);
		SetField(table, "m_CellObject", template.GetComponent<UITestCell>());
		SetField(table, "m_Selection", mode);
		SetField(table, "m_SelectionRequired", required);
		go.SetActive(true);
		Run(0.1f);
		return table;
	}

	static string[] Shown(UITestTable table) { return table.VisibleCells.Select(c => ((UITestCell)c).Text).OrderBy(s => s).ToArray(); }

	static UITestCell CellFor(UITestTable table, string text) { return table.VisibleCells.Cast<UITestCell>().First(c => c.Text == text); }

	[Fact]
	public void TableShowsReusesCellsAsItScrollsAndKeepsSingleSelection()
	{
		UITestTable table = BuildTable(ACEUITableSelectionMode.Single, false);
		Assert.Equal(new[] { "item0", "item1", "item2" }, Shown(table));
		Assert.All(table.VisibleCells, c => Assert.True(c.gameObject.activeInHierarchy));
		UITestCell first = CellFor(table, "item0");

		table.ScrollView.MoveRelative(new Vector3(0, 250, 0));
		EngineHost.Frame(0.1f);
		Assert.Equal(new[] { "item2", "item3", "item4", "item5" }, Shown(table));
		Assert.Contains(first, table.VisibleCells);
		Assert.Equal(4, table.GetComponentsInChildren<UITestCell>(true).Count(c => c.transform.parent.name.StartsWith("_")));

		CellFor(table, "item3").SendMessage("OnClick");
		CellFor(table, "item4").SendMessage("OnClick");
		Assert.False(CellFor(table, "item3").IsSelected);
		Assert.True(CellFor(table, "item4").IsSelected);
		Assert.Equal(new[] { "selected 3", "clicked 3", "deselected 3", "selected 4", "clicked 4" }, table.Log);
	}

	[Fact]
	public void SelectionRequiredKeepsTheLastSelectedCell()
	{
		UITestTable table = BuildTable(ACEUITableSelectionMode.Single, true);
		CellFor(table, "item1").SendMessage("OnClick");
		CellFor(table, "item1").SendMessage("OnClick");
		Assert.True(CellFor(table, "item1").IsSelected);
		Assert.DoesNotContain("deselected 1", table.Log);
	}

	[Fact]
	public void CellRefusesAnItemOfAnotherType()
	{
		ColorTableItem cell = new GameObject("Color").AddComponent<ColorTableItem>();
		((ACEUITableCell)cell).CellItem = "red";
		Assert.Null(((ACEUITableCell)cell).CellItem);
	}

	[Fact]
	public void DialogRunsItsHooksInOrderThenGivesTheCallbackTheButton()
	{
		ACEDialogManager manager = new GameObject("Dialogs").AddComponent<ACEDialogManager>();
		GameObject go = new GameObject("Dialog");
		go.transform.parent = manager.transform;
		go.SetActive(false);
		UITestDialog dialog = go.AddComponent<UITestDialog>();
		UILabel title = go.AddChild<UILabel>("Title"), description = go.AddChild<UILabel>("Description");
		SetField(dialog, "m_TitleLabel", title);
		SetField(dialog, "m_DescriptionLabel", description);

		Assert.Same(dialog, manager.GetDialog<MessageDialogLight>());
		dialog.Show("Hello", "World", (d, button) => dialog.Log.Add("callback " + button + " " + d.gameObject.activeSelf));
		Assert.True(go.activeSelf);
		Assert.Equal("Hello", title.text);
		Assert.Equal("World", description.text);
		dialog.Dismiss(1);
		Assert.Equal(new[] { "WillAppear True", "DidAppear True", "WillDismiss True", "DidDismiss False", "callback 1 False" }, dialog.Log);
	}

	ACEUIScreen Screen(string name, bool active)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		go.AddComponent<UITestRecorder>();
		return go.AddComponent<ACEUIScreen>();
	}

	ACEUINavigationTransition TransitionTo(ACEUIScreen target)
	{
		GameObject go = new GameObject("To" + target.name);
		go.SetActive(false);
		ACEUINavigationTransition transition = go.AddComponent<ACEUINavigationTransition>();
		SetField(transition, "m_TargetScreen", target);
		go.SetActive(true);
		return transition;
	}

	[Fact]
	public void TransitionDeliversItsBundleAndTheFourCallbacks()
	{
		ACEUIScreen a = Screen("A", true), b = Screen("B", false);
		new GameObject("Transitions").AddComponent<ACEUINavigationController>();
		ACEBundle bundle = new ACEBundle();
		bundle.Add(typeof(string).Name, "q1");

		TransitionTo(b).PerformTransition(NavigationDirection.Forward, bundle);
		List<string> log = a.GetComponent<UITestRecorder>().Log.Concat(b.GetComponent<UITestRecorder>().Log).ToList();
		Assert.Equal(new[] { "A WillDisappear", "B WillAppear q1" }, log);
		Assert.Same(b, ACEUIScreen.CurrentScreen);

		EngineHost.Frame(ACEUINavigationController.TransitionDuration + 0.1f);
		Assert.Equal(new[] { "A WillDisappear", "A DidDisappear" }, a.GetComponent<UITestRecorder>().Log);
		Assert.Equal(new[] { "B WillAppear q1", "B DidAppear" }, b.GetComponent<UITestRecorder>().Log);
		Assert.False(a.gameObject.activeSelf);
		Assert.True(b.gameObject.activeSelf);
	}

	[Fact]
	public void ClearStackEmptiesTheHistory()
	{
		ACEUIScreen a = Screen("A", true), b = Screen("B", false);
		ACEUINavigationController controller = new GameObject("Transitions").AddComponent<ACEUINavigationController>();
		TransitionTo(b).PerformTransition(NavigationDirection.Forward, new ACEBundle());
		Assert.Equal(new[] { a }, controller.History);

		ACEBundle bundle = new ACEBundle();
		bundle.Add(BundleKeys.ClearStack, string.Empty);
		TransitionTo(a).PerformTransition(NavigationDirection.Forward, bundle);
		Assert.Empty(controller.History);
	}

	[Fact]
	public void PlayAnimationSendsItsMessageAfterPlaying()
	{
		UITestRecorder receiver = new GameObject("Receiver").AddComponent<UITestRecorder>();
		GameObject go = new GameObject("Card");
		go.SetActive(false);
		UIWidget card = go.AddComponent<UIWidget>();
		ACEUIPlayAnimation animation = go.AddComponent<ACEUIPlayAnimation>();
		SetField(animation, "m_Receiver", receiver.gameObject);
		SetField(animation, "m_Message", "OnWillShowNextQuestion");
		go.SetActive(true);

		animation.PlayAnimation();
		Assert.Empty(receiver.Log);
		EngineHost.Frame(0.1f);
		Assert.Empty(receiver.Log);
		Assert.True(card.alpha < 1f);
		Run(0.5f);
		Assert.Equal(new[] { "OnWillShowNextQuestion" }, receiver.Log);
		Assert.Equal(1f, card.alpha);
	}

	[Fact]
	public void TabClickSwitchesPagesAndSendsTheTabsMessage()
	{
		GameObject bar = new GameObject("Tabs");
		bar.SetActive(false);
		ACEUITabItem[] items = { bar.AddChild<ACEUITabItem>("Tab0"), bar.AddChild<ACEUITabItem>("Tab1") };
		GameObject[] pages = { new GameObject("Page0"), new GameObject("Page1") };
		UITestRecorder receiver = new GameObject("Receiver").AddComponent<UITestRecorder>();
		ACEUITabBar tabBar = bar.AddComponent<ACEUITabBar>();
		SetField(tabBar, "m_Items", items);
		SetField(tabBar, "m_Pages", pages);
		SetField(tabBar, "m_Receiver", receiver.gameObject);
		SetField(tabBar, "m_Messages", new[] { "", "OnTabSelected" });
		bar.SetActive(true);
		Assert.True(pages[0].activeSelf);
		Assert.False(pages[1].activeSelf);

		items[1].SendMessage("OnClick");
		Assert.False(pages[0].activeSelf);
		Assert.True(pages[1].activeSelf);
		Assert.False(items[0].IsSelected);
		Assert.True(items[1].IsSelected);
		Assert.Equal(new[] { "OnTabSelected" }, receiver.Log);
	}
}
