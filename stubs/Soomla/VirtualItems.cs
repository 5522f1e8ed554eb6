// Stands in for the Soomla store SDK (Soomla.Store, Unity edition): the virtual item model.
// Items keep their balances through StoreInventory's storage; buying with a virtual currency debits
// it and gives the item, buying with the market goes through SoomlaStore to the billing stand-in.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public abstract class VirtualItem
	{
		public string ItemId { get; private set; }

		protected VirtualItem(string name, string description, string itemId)
		{
			// The name and description are dropped in this stub, and the real item keeps them.
			ItemId = itemId;
		}

		public int GetBalance() { return StoreStorage.Get(ItemId); }
		public virtual int Give(int amount) { return StoreStorage.Add(this, amount); }
		public int Take(int amount) { return StoreStorage.Add(this, -amount); }

		public void Save(bool saveToDB = true) { StoreInfo.Save(this, saveToDB); }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId)
		{
			PurchaseType = purchaseType;
			purchaseType.AssociatedItem = this;
		}

		public void Buy(string payload)
		{
			if (canBuy())
				PurchaseType.Buy(payload);
		}

		protected virtual bool canBuy() { return true; }
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	/// <summary>Owned once and for ever: the balance never goes above 1.</summary>
	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }

		public override int Give(int amount) { return GetBalance() > 0 ? 1 : base.Give(1); }
		protected override bool canBuy() { return GetBalance() < 1; }
	}

	/// <summary>Giving a pack gives its currency; a pack has no balance of its own.</summary>
	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType)
		{
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
		}

		public override int Give(int amount) { StoreInventory.GiveItem(CurrencyItemId, CurrencyAmount * amount); return 0; }
	}

	public class VirtualCategory
	{
		/// <summary>
		/// Keeps neither argument in this stub.
		/// </summary>
		public VirtualCategory(string name, List<string> goodItemIds) { }
	}

	public abstract class PurchaseType
	{
		public PurchasableVirtualItem AssociatedItem;
		public abstract void Buy(string payload);
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		/// <summary>
		/// The price is ignored here, unlike the real class, which keeps it on its MarketItem.
		/// </summary>
		public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId); }

		public override void Buy(string payload) { SoomlaStore.BuyMarketItem(this, payload); }
	}

	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId;
		public int Amount;

		public PurchaseWithVirtualItem(string targetItemId, int amount)
		{
			TargetItemId = targetItemId;
			Amount = amount;
		}

		/// <summary>
		/// Raises no purchase events in this stub, while the real class reports the purchase's
		/// start and end through StoreEvents.
		/// </summary>
		public override void Buy(string payload)
		{
			var target = StoreInfo.GetItemByItemId(TargetItemId);
			if (target.GetBalance() < Amount)
				throw new InsufficientFundsException(TargetItemId);
			target.Take(Amount);
			AssociatedItem.Give(1);
		}
	}

	public class MarketItem
	{
		public string ProductId;
		public string MarketPriceAndCurrency;

		public MarketItem(string productId) { ProductId = productId; }
	}

	public class InsufficientFundsException : Exception
	{
		public InsufficientFundsException(string itemId) : base("Not enough " + itemId) { }
	}

	public class VirtualItemNotFoundException : Exception
	{
		public VirtualItemNotFoundException(string lookupBy, string lookupVal) : base("No item with " + lookupBy + " " + lookupVal) { }
	}
}
