/*
 * Shows a buyable item's lock, price and sale badge in a table cell. SetupCell pushes the item's
 * values through setters that only update widgets, while the getters read back from CellItem, so a
 * get does not return what was last set.
 */
using UnityEngine;

public class BuyableItem : ACEUITableCell
{
	[SerializeField]
	private UIWidget m_ItemLock;
	[SerializeField]
	private UILabel m_ItemCostLabel;
	[SerializeField]
	private UILabel m_SaleLabel;
	[SerializeField]
	private GameObject m_SaleObject;

	public Buyable CellItem
	{
		get { return (Buyable)base.CellItem; }
		set { base.CellItem = value; }
	}

	public bool IsPurchased
	{
		get { return CellItem.IsPurchased; }
		set { m_ItemLock.cachedGameObject.SetActive(!value); }
	}

	public int SalePercentage
	{
		set
		{
			m_SaleLabel.text = string.Format("-{0}%", value);
			// The badge depends on CellItem.IsPurchased, not IgnorePurchasedState.
			m_SaleObject.SetActive((value > 0 && !CellItem.IsPurchased));
		}
		get { return CellItem.SalePercent; }
	}

	public int Price
	{
		set
		{
			m_ItemCostLabel.text = value + "¶";
		}
		get { return CellItem.SalePrice; }
	}

	protected override void SetupCell(object item)
	{
		base.SetupCell(item);
		var buyable = item as Buyable;

		// IgnorePurchasedState keeps the lock visible even for an item already bought.
		IsPurchased = buyable.IgnorePurchasedState ? false : buyable.IsPurchased;
		Price = buyable.SalePrice;
		SalePercentage = buyable.SalePercent;
	}
}
