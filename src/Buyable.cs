/*
 * Holds the shop fields shared by every buyable item: an Id inherited from PersistableString, a
 * price with an optional sale percent, display texts and purchase flags. SalePrice is the only
 * derived value.
 */
using Newtonsoft.Json;
using UnityEngine;

public abstract class Buyable : PersistableString
{
    protected Buyable()
    {
    }

	public bool IsVirtualItem { get; set; }
	public bool IsPurchased { get; set; }
    public int Price { get; set; }

	/// <summary>
	/// In int, where 0 = 0%, 100 = 100%, 1000 = 1000%
	/// </summary>
	/// <value>The sale percent.</value>
	public int SalePercent { get; set; }

	public int SalePrice
	{
		get
		{
			// Only a positive percent discounts. For example, Price 200 with SalePercent 25 gives
			// 200 - 0.25 * 200 = 150, rounded to the nearest int. Zero or a negative percent
			// leaves Price unchanged.
			if (SalePercent > 0)
			{
				return Mathf.RoundToInt(Price - (SalePercent / 100f) * Price);
			}

			return Price;
		}
	}

    public string Name { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string Caption { get; set; }
    public bool IgnorePurchasedState { get; set; }
    public string PriceAsString { get; set; }
}
