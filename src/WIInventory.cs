/*
 * Bridges the Soomla store to the game. On wake it subscribes to store events, creates
 * WIStoreAssets and refreshes it. Each refreshed catalogue marks owned items, refills LocalDB's
 * observable lists and raises OnInventoryItemsChange. Soomla's balance, purchase and market-price
 * events become the static events here, and every market purchase ends through endMarketPurchase,
 * which also answers the waiting Buy callback. The coin balance lives in the store inventory under
 * the currency's item id.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;

/// <summary>
/// Wraps the Soomla store and WIStoreAssets: starts the store, hands the catalogue to LocalDB,
/// holds the coin balance, gives and buys items, refreshes market prices and raises its events.
/// </summary>
public class WIInventory : ACEMonoSingleton<WIInventory>, IStorable
{
	public static event Action OnMarketPurchaseStarted;
	public static event Action<bool> OnMarketPurchaseEnded;
	public static event Action<BuyableItems> OnInventoryItemsChange;
	public static event Action<List<BuyableCoinPack>> OnInventoryCoinPacksChange;
	/// <summary>(balance, amount added, reason)</summary>
	public static event Action<int, int, string> OnInventoryBalanceChange;

	private WIStoreAssets m_Assets;
	/// <summary>
	/// Set only while GiveCurrency runs, so a balance event the store raises during the call can
	/// carry the reason; it is null again once the call returns.
	/// </summary>
	private string m_Reason;
	/// <summary>
	/// Holds the callback of the market purchase waiting for an answer; a second market Buy before
	/// the first ends replaces it.
	/// </summary>
	private Action<bool> m_OnMarketPurchaseFinished;

	public static int Balance
	{
		// This needs the instance to have woken, since m_Assets is created in OnAwake.
		get { return StoreInventory.GetItemBalance(Instance.m_Assets.Currency.ItemId); }
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		ACEStorage.RegisterSavingListener(OnSave);
		ACEStorage.RegisterLoadedListener(OnLoad);
		StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
		StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
		StoreEvents.OnMarketPurchase += onMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
		StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
		StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;

		m_Assets = new WIStoreAssets();
		m_Assets.OnStoreAssetsRefreshed += onStoreAssetsRefreshed;
		m_Assets.Initialize();
		m_Assets.Refresh(false);
	}

	void Start()
	{
		// Every listener has woken by now, so the coins label gets the balance at start.
		if (OnInventoryBalanceChange != null)
			OnInventoryBalanceChange(Balance, 0, null);
	}

	/// <summary>Downloads the catalogue again (e.g. after a first start without network).</summary>
	public static void Refresh(Action<bool> onFinished)
	{
		Instance.m_Assets.Refresh(true, onFinished);
	}

	public static void GiveCurrency(int amount, string reason = null)
	{
		var inventory = Instance;
		inventory.m_Reason = reason;
		StoreInventory.GiveItem(inventory.m_Assets.Currency.ItemId, amount);
		inventory.m_Reason = null;
	}

	public static void GiveItem(Buyable item)
	{
		StoreInventory.GiveItem(item.Id, 1);
		// The item is marked owned and Changed is raised on the LocalDB list that holds it, so
		// mode or colour tables reload; other kinds only change the store balance.
		item.IsPurchased = true;
		var db = LocalDB.Instance;
		if (item is BuyableMode)
			db.Modes.Changed();
		else if (item is BuyableColor)
			db.Colors.Changed();
	}

	/// <summary>
	/// Items priced in coins are bought at once for their SalePrice (false when the coins do not
	/// reach); the others go to the market and answer when it does.
	/// </summary>
	public static void Buy(Buyable item, Action<bool> onFinished)
	{
		var inventory = Instance;
		try
		{
			var good = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(item.Id);
			var withCoins = good.PurchaseType as PurchaseWithVirtualItem;
			// Items not priced in a virtual item go to the market: their callback is stored and
			// answered later by endMarketPurchase, not here.
			if (withCoins == null)
			{
				inventory.m_OnMarketPurchaseFinished = onFinished;
				StoreInventory.BuyItem(item.Id);
				return;
			}
			// The store's coin price is set to SalePrice before each purchase; for example, a
			// SalePrice of 80 on an item priced 100 takes 80 coins.
			withCoins.Amount = item.SalePrice;
			StoreInventory.BuyItem(item.Id);
		}
		catch (InsufficientFundsException)
		{
			// Only a lack of coins is caught; the item stays unmarked.
			onFinished(false);
			return;
		}
		item.IsPurchased = true;
		onFinished(true);
	}

	public static void RefreshMarketItems()
	{
		SoomlaStore.RefreshMarketItemsDetails();
	}

	private void onStoreAssetsRefreshed(bool refreshed, BuyableItems items)
	{
		// A price of 0 counts as owned, which is how LocalDB finds the free mode with
		// Find(IsPurchased).
		foreach (var mode in items.BuyableModes)
			mode.IsPurchased = mode.Price == 0 || StoreInventory.GetItemBalance(mode.Id) > 0;
		foreach (var color in items.BuyableColors)
			color.IsPurchased = color.Price == 0 || StoreInventory.GetItemBalance(color.Id) > 0;

		var db = LocalDB.Instance;
		db.BuyableWriteQuestion = items.BuyableWriteQuestion;
		db.SpecialOffer = items.BuyableSpecialOffer;
		fill(db.Modes, items.BuyableModes);
		fill(db.Colors, items.BuyableColors);
		fill(db.CoinPacks, items.BuyableCoinPacks);
		if (OnInventoryItemsChange != null)
			OnInventoryItemsChange(items);
	}

	private static void fill<T>(ObservableList<T> list, List<T> items)
	{
		// One Changed per refill, so listeners reload once rather than once per item.
		list.Clear();
		list.AddRange(items);
		list.Changed();
	}

	private void onMarketItemsRefreshFinished(List<MarketItem> marketItems)
	{
		var db = LocalDB.Instance;
		// Prices are matched by product id against every coin pack and the special offer.
		// Unmatched market items are ignored, and Changed fires even when nothing matched.
		foreach (var marketItem in marketItems)
		{
			foreach (var pack in db.CoinPacks)
			{
				if (pack.Id == marketItem.ProductId)
					pack.PriceAsString = marketItem.MarketPriceAndCurrency;
			}
			if (db.SpecialOffer != null && db.SpecialOffer.Id == marketItem.ProductId)
				db.SpecialOffer.PriceAsString = marketItem.MarketPriceAndCurrency;
		}
		db.CoinPacks.Changed();
		if (OnInventoryCoinPacksChange != null)
			OnInventoryCoinPacksChange(db.CoinPacks);
	}

	private void onCurrencyBalanceChanged(VirtualCurrency currency, int balance, int added)
	{
		// The reason is non-null only during GiveCurrency; purchases report null.
		if (OnInventoryBalanceChange != null)
			OnInventoryBalanceChange(balance, added, m_Reason);
	}

	private void onMarketPurchaseStarted(PurchasableVirtualItem item)
	{
		if (OnMarketPurchaseStarted != null)
			OnMarketPurchaseStarted();
	}

	private void onMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
	{
		endMarketPurchase(true);
	}

	private void onMarketPurchaseCancelled(PurchasableVirtualItem item)
	{
		endMarketPurchase(false);
	}

	private void onUnexpectedStoreError(int errorCode)
	{
		// With no purchase pending, OnMarketPurchaseEnded(false) still fires.
		endMarketPurchase(false);
	}

	private void endMarketPurchase(bool succeeded)
	{
		// The callback is taken and cleared before anything is called, so a Buy started from a
		// listener keeps its own callback and a finished purchase is never answered twice.
		var onFinished = m_OnMarketPurchaseFinished;
		m_OnMarketPurchaseFinished = null;
		if (OnMarketPurchaseEnded != null)
			OnMarketPurchaseEnded(succeeded);
		if (onFinished != null)
			onFinished(succeeded);
	}

	/// <summary>The settings come with a downloaded catalogue only, so they are kept for the cached one.</summary>
	public void OnSave(string filename)
	{
		// The settings are saved only when present, so a save before any catalogue writes nothing.
		if (LocalDB.Instance.MiscSettings != null)
			ACEStorage.SetValue(LocalDB.Instance.MiscSettings, "MiscSettings", this);
	}

	public void OnLoad(string filename)
	{
		MiscSettings settings = null;
		// LocalDB's settings change only when GetAndSetValue reports it found a stored value.
		if (ACEStorage.GetAndSetValue("MiscSettings", this, ref settings))
			LocalDB.Instance.MiscSettings = settings;
	}
}
