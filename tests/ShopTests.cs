/*
 * Checks the shop: the catalogue loaded at start, buying modes and colours with coins, coin packs
 * and the special offer paid through store billing, the store links, and what survives a restart.
 * The constructor starts the scene before each test. Tap sends a tap command to the host and runs
 * half a second of frames, so the page or dialog it opens is up before the next step.
 * StoreBilling.Pays is static and decides whether a paid purchase goes through, so Dispose sets it
 * back to false before the base class resets the engine.
 */
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class ShopTests : SceneTest
{
	public ShopTests() { Start(); }

	public override void Dispose()
	{
		StoreBilling.Pays = false;
		base.Dispose();
	}

	static void Tap(string spec) { Program.Execute("tap " + spec); Program.Run(0.5f); }

	static T Dialog<T>() where T : ACEUIDialog { return ACEDialogManager.Instance.GetDialog<T>(); }
	/// <summary>
	/// Throws if no coin pack table is in the scene, because FindObjectOfType then returns null.
	/// </summary>
	static GameObject Loading { get { return Field<UIWidget>(Object.FindObjectOfType<CoinPacksTable>(), "m_LoadingWidget").gameObject; } }

	static void OpenShop()
	{
		// Opens the overview, then its first tab, which holds the mode and colour tables.
		Tap("Main/ToOverview.OnClick");
		Tap("Overview/Tabs/Tab0.OnClick");
	}

	[Fact]
	public void StoreStartListsTheCatalogueAndReportsTheBalance()
	{
		// Only the first mode and the first colour start purchased, and the user starts with 0
		// coins.
		Assert.Equal(new[] { true, false, false }, LocalDB.Instance.Modes.ConvertAll((mode) => mode.IsPurchased));
		Assert.Equal(3, LocalDB.Instance.Colors.Count);
		Assert.True(LocalDB.Instance.Colors[0].IsPurchased);
		Assert.Equal(5, LocalDB.Instance.CoinPacks.Count);
		Assert.Equal(50, LocalDB.Instance.BuyableWriteQuestion.SalePrice);
		Assert.Equal(0, UserHandler.CurrentUser.Coins);
		OpenShop();
		Assert.Equal(3, Object.FindObjectsOfType<GameModeItem>().Length);
		Assert.NotEmpty(Object.FindObjectsOfType<ColorTableItem>());
	}

	[Fact]
	public void TheWriteTabsButtonShowsTheWriteQuestionItemAfterAStartAndARestart()
	{
		// Runs the same check twice, the second time after a restart, so the write-question item
		// must be bound to the tab's button on a fresh start as well.
		for (int start = 0; start < 2; start++)
		{
			if (start > 0) { Restart(); Start(); }
			Tap("Main/ToOverview.OnClick");
			Tap("Overview/Tabs/Tab1.OnClick");
			BuyableItem button = Field<BuyableItem>(Object.FindObjectOfType<SubmitQuestionTab>(), "m_BuyableButton");
			Assert.Same(LocalDB.Instance.BuyableWriteQuestion, button.CellItem);
			Assert.Equal("50¶", Text(button, "m_ItemCostLabel"));
		}
	}

	[Fact]
	public void BuyingAModeDebitsUnlocksAndSelectsIt()
	{
		// 300 coins less the mode's price leaves 50, so the mode costs 250.
		WIInventory.GiveCurrency(300);
		OpenShop();
		Tap("GameModeItem#2.OnClick");
		Assert.Equal("Crazy", Text(Dialog<BuyItemDialog>(), "m_TitleLabel"));
		Tap("BuyItemDialog/YesButton.OnClick");
		Assert.Equal(50, WIInventory.Balance);
		Assert.True(Mode(Crazy).IsPurchased);
		Assert.Equal(Crazy, GameSettings.Instance.GameMode.Id);
		Assert.Contains(m_Output, (line) => line.Contains("[GA]") && line.Contains("Yes") && line.Contains("crazy"));
		Tap("GameModeItem#1.OnClick");
		Assert.Equal(Classic, GameSettings.Instance.GameMode.Id);
		Tap("GameModeTable/_VisibleCells/Cell(Clone)(Clone)/InfoButton.OnClick");
		Assert.Equal(Mode(Classic).Description, Text(Dialog<MessageDialogFull>(), "m_DescriptionLabel"));
	}

	[Fact]
	public void TheModeTableDraggedByLessThanTwoRowsKeepsTheThirdModeTappable()
	{
		OpenShop();
		// Drags the table by 200 units; the third mode must still be found and tappable. The
		// number in the tap spec is the row's position in FindObjectsOfType order counted from 1,
		// hence third + 1.
		Program.Execute("drag GameModeTable 0 200");
		Program.Run(0.5f);
		List<GameModeItem> rows = new List<GameModeItem>(Object.FindObjectsOfType<GameModeItem>());
		int third = rows.FindIndex((row) => row.CellItem == Mode(Superhero));
		Assert.True(third >= 0);
		Tap("GameModeItem#" + (third + 1) + ".OnClick");
		Assert.Equal("Superhero", Text(Dialog<BuyItemDialog>(), "m_TitleLabel"));
	}

	[Fact]
	public void BuyingAColourSetsTheTheme()
	{
		// The colour costs exactly 100 and leaves 0. Row 2 is Colors[1], whose background colour
		// becomes the theme colour.
		WIInventory.GiveCurrency(100);
		OpenShop();
		Tap("ColorTableItem#2.OnClick");
		Tap("BuyItemDialog/YesButton.OnClick");
		Assert.Equal(0, WIInventory.Balance);
		Assert.Equal("se.ace.whatif.color_mint", GameSettings.Instance.GameColor.Id);
		Assert.Equal(LocalDB.Instance.Colors[1].BGColor, GameSettings.Instance.ThemeColor);
	}

	[Fact]
	public void TooFewCoinsDebitsAndUnlocksNothing()
	{
		// 249 is one coin short of the 250 price, so nothing changes.
		WIInventory.GiveCurrency(249);
		OpenShop();
		Tap("GameModeItem#2.OnClick");
		Tap("BuyItemDialog/YesButton.OnClick");
		Assert.Equal(249, WIInventory.Balance);
		Assert.False(Mode(Crazy).IsPurchased);
		Assert.Equal(Classic, GameSettings.Instance.GameMode.Id);
	}

	[Fact]
	public void AnItemOnSaleCostsItsSalePrice()
	{
		// The superhero mode is bought at its sale price: 200 less 150 leaves 50.
		WIInventory.GiveCurrency(200);
		bool bought = false;
		WIInventory.Buy(Mode(Superhero), (success) => bought = success);
		Assert.True(bought);
		Assert.Equal(50, WIInventory.Balance);
	}

	[Fact]
	public void AnUnpaidCoinPackGivesNothingAndHidesTheLoading()
	{
		OpenShop();
		// Without Pays the purchase fails. The loading widget shows at once and hides within a
		// second, with no coins added.
		Tap("Overview/CoinsPlusButton.OnClick");
		Assert.Equal("$0.99", LocalDB.Instance.CoinPacks[0].PriceAsString);
		Tap("CoinPackTableItem#1.OnClick");
		Assert.True(Loading.activeSelf);
		Program.Run(1f);
		Assert.False(Loading.activeSelf);
		Assert.Equal(0, WIInventory.Balance);
	}

	[Fact]
	public void APaidCoinPackAddsItsAmount()
	{
		// With Pays set, the second pack adds 300.
		StoreBilling.Pays = true;
		OpenShop();
		Tap("Overview/CoinsPlusButton.OnClick");
		Tap("CoinPackTableItem#2.OnClick");
		Program.Run(1f);
		Assert.Equal(300, WIInventory.Balance);
	}

	[Fact]
	public void TheCoinsDialogOpensOnTheAskedTabShowsTheStreakAndCachesAds()
	{
		// Answering once makes the streak 1, so the first day marker is opaque and the second is
		// faded to 0.6. The output is cleared first so the cache line found comes from opening
		// this dialog.
		Tap("Main/YesButton.OnClick");
		OpenShop();
		m_Output.Clear();
		Tap("Overview/CoinsBigButton.OnClick");
		Assert.NotNull(Object.FindObjectOfType<QuestsTable>());
		Assert.Null(Object.FindObjectOfType<CoinPacksTable>());
		int streak = WIQuestHandler.Instance.DailyQuestionQuest.CurrentDailyConsecutiveCount;
		Assert.Equal(1, streak);
		var days = Field<List<GameObject>>(Dialog<CoinsDialog>(), "m_DayStreakObjects");
		Assert.Equal(new[] { 1f, 0.6f }, new[] { days[0].GetComponent<UIWidget>().alpha, days[1].GetComponent<UIWidget>().alpha });
		Assert.Contains(m_Output, (line) => line.Contains("didCache"));
	}

	[Fact]
	public void TheSpecialOfferSellsTwoModesAndCoins()
	{
		// The first offer is refused by billing and adds nothing. With Pays set, the second adds
		// 100 coins and unlocks both remaining modes.
		LocalDB.Instance.SpecialOffer.Show();
		Program.Run(0.5f);
		var dialog = Dialog<ModeOfferDialog>();
		Assert.Equal("500¶", Text(dialog, "m_TotalValueLabel"));
		Assert.Equal("$2.99", Text(dialog, "m_PriceLabel"));
		Tap("ModeOfferDialog/YesButton.OnClick");
		Program.Run(1f);
		Assert.Equal(0, WIInventory.Balance);
		StoreBilling.Pays = true;
		LocalDB.Instance.SpecialOffer.Show();
		Tap("ModeOfferDialog/YesButton.OnClick");
		Program.Run(1f);
		Assert.Equal(100, WIInventory.Balance);
		Assert.True(Mode(Crazy).IsPurchased && Mode(Superhero).IsPurchased);
	}

	[Fact]
	public void StoreLinksOpenTheStoreAndInfoDialogs()
	{
		OpenShop();
		// The info buttons open the full message dialog with their own titles; the open dialog is
		// closed in between.
		Tap("KidsMode/Button.OnClick");
		Assert.Contains("[OpenURL] market://details?id=com.example.whatif.kids", m_Output);
		Tap("OtherGamesList/ThisOrThatInfoButton.OnClick");
		Assert.Equal("This or That", Text(Dialog<MessageDialogFull>(), "m_TitleLabel"));
		Tap("MessageDialogFull/CloseButton.OnClick");
		Tap("ShopPage/GameModeInfoButton.OnClick");
		Assert.Equal("Game modes", Text(Dialog<MessageDialogFull>(), "m_TitleLabel"));
	}

	[Fact]
	public void TheInventorySurvivesARestart()
	{
		// 300 less the 250 mode leaves 50. After the restart, both the inventory balance and the
		// user's coins must show 50.
		WIInventory.GiveCurrency(300);
		WIInventory.Buy(Mode(Crazy), (success) => { });
		Restart();
		Start();
		Assert.Equal(50, WIInventory.Balance);
		Assert.True(Mode(Crazy).IsPurchased);
		Assert.False(Mode(Superhero).IsPurchased);
		Assert.Equal(50, UserHandler.CurrentUser.Coins);
	}

	[Fact]
	public void AnUnchangedStoreVersionKeepsTheCachedCatalogue()
	{
		// The changed title lives only in memory. The test expects the catalogue to be saved on
		// quit and read back on Start while the store version is unchanged, so the title survives.
		Mode(Crazy).Title = "Cached";
		Restart();
		Start();
		Assert.Equal("Cached", Mode(Crazy).Title);
		Assert.Equal(100, LocalDB.Instance.MiscSettings.SpecialOfferCoinAmount);
	}
}
