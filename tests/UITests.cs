/*
 * Tests a scrolling table that reuses its cells and a message dialog's show and dismiss flow.
 * UITestCell stores its item's text, which the tests use to find cells. UITestTable serves ten
 * string items in one column and logs every click, select and deselect with its index.
 * UITestDialog logs each lifecycle hook together with whether its object is active at that moment.
 * BuildTable creates both objects inactive, injects private fields, then activates them and runs
 * frames so setup has finished before any assertion.
 */
using System.Collections.Generic;
using System.Linq;
using ACE.Extensions.Unity;
using UnityEngine;
using Xunit;

public class UITestCell : ACEUITableCell
{
	public string Text;

	protected override void SetupCell(object item)
	{
		base.SetupCell(item);
		// The cast assumes the item is a string, which holds because RequestsSetupCell only hands
		// out entries of Items.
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
		// Reload runs after base.Start(), so the count callbacks read Items, which BuildTable
		// fills before it activates the object.
		Reload();
	}

	protected override int RequestsNumberOfCells(ACEUITable<UITestCell> table) { return Items.Count; }
	protected override int RequestsNumberOfRows(ACEUITable<UITestCell> table) { return Items.Count; }
	protected override int RequestsNumberOfColumns(ACEUITable<UITestCell> table) { return 1; }
	/// <summary>
	/// cellIndex.index maps directly into Items; it stays in range because the cell and row counts
	/// are both Items.Count.
	/// </summary>
	protected override void RequestsSetupCell(ACEUITable<UITestCell> table, UITestCell cell, ACEIndexPath cellIndex, bool isVisible) { cell.CellItem = Items[cellIndex.index]; }
	protected override void OnCellClicked(ACEUITable<UITestCell> table, UITestCell cell, ACEIndexPath cellIndex) { Log.Add("clicked " + cellIndex.index); }
	protected override void OnCellSelected(ACEUITable<UITestCell> table, UITestCell cell, ACEIndexPath cellIndex) { Log.Add("selected " + cellIndex.index); }
	protected override void OnCellDeselected(ACEUITable<UITestCell> table, UITestCell cell, ACEIndexPath cellIndex) { Log.Add("deselected " + cellIndex.index); }
}

public class UITestDialog : MessageDialogLight
{
	public List<string> Log = new List<string>();
	/// <summary>
	/// Logging activeSelf lets a test check whether the object is switched on or off before or
	/// after each hook.
	/// </summary>
	public override void OnWillAppear() { Log.Add("WillAppear " + gameObject.activeSelf); }
	public override void OnDidAppear() { Log.Add("DidAppear " + gameObject.activeSelf); }
	public override void OnWillDismiss() { Log.Add("WillDismiss " + gameObject.activeSelf); }
	public override void OnDidDismiss() { Log.Add("DidDismiss " + gameObject.activeSelf); }
}

[Collection("Engine")]
public class UITests : SceneTest
{
	/// <summary>10 items of 100 high in a 200 x 300 panel; frames until the Loom setup ran.</summary>
	static UITestTable BuildTable(ACEUITableSelectionMode mode, bool required)
	{
		GameObject template = new GameObject("Cell");
		// The template stays inactive so that it is never drawn itself; a 100-high cell in a
		// 300-high panel gives three visible rows.
		template.SetActive(false);
		UIWidget widget = template.AddComponent<UIWidget>();
		widget.width = 200;
		widget.height = 100;
		template.AddComponent<UITestCell>();

		GameObject go = new GameObject("Table");
		// The table stays inactive while its fields are set, so Start and Reload only run once
		// go.SetActive(true) is called.
		go.SetActive(false);
		UIPanel panel = go.AddComponent<UIPanel>();
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.width = 200;
		panel.height = 300;
		panel.clipOffset = new Vector2(100, -150);
		go.AddComponent<UIScrollView>();
		UITestTable table = go.AddComponent<UITestTable>();
		for (int i = 0; i < 10; i++) table.Items.Add("item" + i);
		// SetField writes the private serialized fields that the inspector would normally set.
		SetField(table, "m_CellObject", template.GetComponent<UITestCell>());
		SetField(table, "m_Selection", mode);
		SetField(table, "m_SelectionRequired", required);
		go.SetActive(true);
		Run(0.1f);
		return table;
	}

	/// <summary>
	/// Sorting the texts makes the comparisons independent of the order of VisibleCells.
	/// </summary>
	static string[] Shown(UITestTable table) { return table.VisibleCells.Select(c => ((UITestCell)c).Text).OrderBy(s => s).ToArray(); }

	static UITestCell CellFor(UITestTable table, string text) { return table.VisibleCells.Cast<UITestCell>().First(c => c.Text == text); }

	[Fact]
	public void TableShowsReusesCellsAsItScrollsAndKeepsSingleSelection()
	{
		UITestTable table = BuildTable(ACEUITableSelectionMode.Single, false);
		Assert.Equal(new[] { "item0", "item1", "item2" }, Shown(table));
		Assert.All(table.VisibleCells, c => Assert.True(c.gameObject.activeInHierarchy));
		UITestCell first = CellFor(table, "item0");

		// Moving by 250 makes the view cover 250 to 550, which touches rows 2 (200–300) through 5
		// (500–600), so item2 to item5 are shown.
		table.ScrollView.MoveRelative(new Vector3(0, 250, 0));
		EngineHost.Frame(0.1f);
		Assert.Equal(new[] { "item2", "item3", "item4", "item5" }, Shown(table));
		// The cell that first showed item0 is still visible after the scroll, so it was reused for
		// another row.
		Assert.Contains(first, table.VisibleCells);
		Assert.Equal(4, table.GetComponentsInChildren<UITestCell>(true).Count(c => c.transform.parent.name.StartsWith("_")));

		CellFor(table, "item3").SendMessage("OnClick");
		CellFor(table, "item4").SendMessage("OnClick");
		Assert.False(CellFor(table, "item3").IsSelected);
		Assert.True(CellFor(table, "item4").IsSelected);
		// The expected order is select before click, and the old cell is deselected before the new
		// one is selected.
		Assert.Equal(new[] { "selected 3", "clicked 3", "deselected 3", "selected 4", "clicked 4" }, table.Log);
	}

	[Fact]
	public void SelectionRequiredKeepsTheLastSelectedCell()
	{
		UITestTable table = BuildTable(ACEUITableSelectionMode.Single, true);
		// The second click on the already selected cell must not deselect it, because a selection
		// is required.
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
		// The dialog sits under the manager and starts inactive; Show is what turns it on.
		go.transform.parent = manager.transform;
		go.SetActive(false);
		UITestDialog dialog = go.AddComponent<UITestDialog>();
		UILabel title = go.AddChild<UILabel>("Title"), description = go.AddChild<UILabel>("Description");
		SetField(dialog, "m_TitleLabel", title);
		SetField(dialog, "m_DescriptionLabel", description);

		// A lookup by the base type MessageDialogLight returns the subclass instance.
		Assert.Same(dialog, manager.GetDialog<MessageDialogLight>());
		dialog.Show("Hello", "World", (d, button) => dialog.Log.Add("callback " + button + " " + d.gameObject.activeSelf));
		Assert.True(go.activeSelf);
		Assert.Equal("Hello", title.text);
		Assert.Equal("World", description.text);
		dialog.Dismiss(1);
		// Both appear hooks and WillDismiss run while the object is active; DidDismiss and the
		// callback with button 1 run after it has been deactivated.
		Assert.Equal(new[] { "WillAppear True", "DidAppear True", "WillDismiss True", "DidDismiss False", "callback 1 False" }, dialog.Log);
	}
}
