// Stands in for the Soomla store SDK (Soomla.Store, Unity edition): the store, its catalogue
// (StoreInfo), the inventory API and the events. Balances are kept in a JSON file under
// Application.persistentDataPath; item metadata lives in memory (registered by the game each start).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
	}

	public static class StoreEvents
	{
		public static Action OnSoomlaStoreInitialized = delegate { };
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate { };
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate { };
		public static Action<int> OnUnexpectedStoreError = delegate { };

		/// <summary>A new app session (EngineHost.Reset) starts with no listeners.</summary>
		internal static void Reset()
		{
			OnSoomlaStoreInitialized = delegate { };
			OnCurrencyBalanceChanged = delegate { };
			OnMarketPurchaseStarted = delegate { };
			OnMarketPurchase = delegate { };
			OnMarketPurchaseCancelled = delegate { };
			OnMarketItemsRefreshFinished = delegate { };
			OnUnexpectedStoreError = delegate { };
		}
	}

	public static class SoomlaStore
	{
		public static bool Initialize(IStoreAssets storeAssets)
		{
			StoreStorage.Load();
			StoreInfo.SetStoreAssets(storeAssets);
			StoreEvents.OnSoomlaStoreInitialized();
			return true;
		}

		/// <summary>Asks the billing stand-in for the price of every market product.</summary>
		public static void RefreshMarketItemsDetails()
		{
			// Answers within this call in this stub, while the real store asks the billing service
			// and reports the prices later.
			var items = new List<MarketItem>();
			foreach (var item in StoreInfo.MarketItems())
			{
				var price = StoreBilling.PriceOf(item.ProductId);
				if (price == null)
					continue;
				item.MarketPriceAndCurrency = price;
				items.Add(item);
			}
			StoreEvents.OnMarketItemsRefreshFinished(items);
		}

		internal static void BuyMarketItem(PurchaseWithMarket purchase, string payload)
		{
			var item = purchase.AssociatedItem;
			StoreEvents.OnMarketPurchaseStarted(item);
			StoreBilling.Purchase(purchase.MarketItem.ProductId, (paid) =>
			{
				if (!paid)
				{
					StoreEvents.OnMarketPurchaseCancelled(item);
					return;
				}
				item.Give(1);
				// Passes an empty extra-info dictionary in this stub, where the real store passes
				// the purchase's receipt details.
				StoreEvents.OnMarketPurchase(item, payload, new Dictionary<string, string>());
			});
		}
	}

	public static class StoreInfo
	{
		static Dictionary<string, VirtualItem> s_Items = new Dictionary<string, VirtualItem>();

		internal static void SetStoreAssets(IStoreAssets assets)
		{
			s_Items.Clear();
			foreach (var item in assets.GetCurrencies()) Save(item);
			foreach (var item in assets.GetGoods()) Save(item);
			foreach (var item in assets.GetCurrencyPacks()) Save(item);
		}

		/// <summary>
		/// saveToDB is ignored in this stub, so the item is kept only in memory, while the real
		/// store also writes it to its storage.
		/// </summary>
		public static void Save(VirtualItem item, bool saveToDB = true)
		{
			s_Items[item.ItemId] = item;
		}

		public static VirtualItem GetItemByItemId(string itemId)
		{
			VirtualItem item;
			if (!s_Items.TryGetValue(itemId, out item))
				throw new VirtualItemNotFoundException("ItemId", itemId);
			return item;
		}

		internal static List<MarketItem> MarketItems()
		{
			var list = new List<MarketItem>();
			foreach (var item in s_Items.Values)
			{
				var pvi = item as PurchasableVirtualItem;
				var market = pvi == null ? null : pvi.PurchaseType as PurchaseWithMarket;
				if (market != null)
					list.Add(market.MarketItem);
			}
			return list;
		}
	}

	public static class StoreInventory
	{
		public static int GetItemBalance(string itemId) { return StoreInfo.GetItemByItemId(itemId).GetBalance(); }
		public static void GiveItem(string itemId, int amount) { StoreInfo.GetItemByItemId(itemId).Give(amount); }
		public static void BuyItem(string itemId)
		{
			var item = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
			if (item == null)
				throw new VirtualItemNotFoundException("ItemId", itemId);
			item.Buy(string.Empty);
		}
	}

	/// <summary>The balances, saved to a file under persistentDataPath on every change.</summary>
	internal static class StoreStorage
	{
		static Dictionary<string, int> s_Balances = new Dictionary<string, int>();
		static string s_Path;

		internal static void Load()
		{
			s_Path = Path.Combine(UnityEngine.Application.persistentDataPath, "soomla-balances.json");
			s_Balances = File.Exists(s_Path) ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(s_Path)) : new Dictionary<string, int>();
		}

		internal static int Get(string itemId)
		{
			int balance;
			return s_Balances.TryGetValue(itemId, out balance) ? balance : 0;
		}

		internal static int Add(VirtualItem item, int amount)
		{
			int balance = Get(item.ItemId) + amount;
			s_Balances[item.ItemId] = balance;
			Directory.CreateDirectory(Path.GetDirectoryName(s_Path));
			File.WriteAllText(s_Path, JsonConvert.SerializeObject(s_Balances));
			// Only currencies raise an event here, while the real store also reports a changed
			// good balance through its own event.
			if (item is VirtualCurrency)
				StoreEvents.OnCurrencyBalanceChanged((VirtualCurrency)item, balance, amount);
			return balance;
		}
	}
}
