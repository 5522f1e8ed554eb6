/*
 * One row of the coin-pack table: SetupCell copies a coin pack's title, description, price text,
 * icon name and background colour into the row's widgets.
 */
using UnityEngine;
using WIEvent.Shop;

public class CoinPackTableItem : ACEUITableCell
{
	[SerializeField]
	UILabel m_TitleLabel;
	
	[SerializeField]
	UILabel m_DescriptionLabel;
	
	[SerializeField]
	UILabel m_CostLabel;

	[SerializeField]
	UISprite m_BackgroundSprite;

	[SerializeField]
	UISprite m_IconSprite;
	
	protected override void SetupCell (object item)
	{
		base.SetupCell (item);

		// The cast throws if the item is not a BuyableCoinPack, so the owning table must pass only
		// coin packs.
		var pack = (BuyableCoinPack)item;
		m_TitleLabel.text = pack.Title;
		m_DescriptionLabel.text = pack.Description;
		m_CostLabel.text = pack.PriceAsString;
		m_IconSprite.spriteName = pack.IconName;
		m_BackgroundSprite.color = pack.BGColor;
	}
}
