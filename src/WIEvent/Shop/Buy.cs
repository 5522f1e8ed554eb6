/*
 * Shop analytics event. It passes the item's sale price, then "Total", or "Yes" or "No" for
 * whether the item was bought. The item category and the item name follow.
 */
using UnityEngine;

namespace WIEvent.Shop
{
	public class Buy : ACEGAEvent
	{
		public Buy (Buyable item) : base()
		{
			SetHierarchy(item.SalePrice, "Total", GetItemType(item), item.Name);
		}
		
		public Buy (Buyable item, bool didBuy) : base()
		{
			SetHierarchy(item.SalePrice, didBuy ? "Yes" : "No", GetItemType(item), item.Name);
		}
		
		private string GetItemType (Buyable item)
		{
			string strType = item.GetType().Name;
			// Known buyable kinds get short category names and any other type uses its class name.
			// The checks run in order, so a subclass of BuyableColor is still reported as "Color".
			if (item is BuyableColor) 
				strType = "Color";
			else if (item is BuyableMode) 
				strType = "Mode";
			else if (item is BuyableCoinPack) 
				strType = "CoinPack";
			else if (item is BuyableWriteQuestion) 
				strType = "WriteQuestion";
			else 
				strType = item.GetType().Name;

			return strType;
		}
	}
}
