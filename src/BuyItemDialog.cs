/*
 * Presents one purchasable item. Show binds the background to the game settings, hands the item to
 * the embedded BuyableItem cell, fills the labels, tints the button by item kind and then opens
 * the dialog. On dismissal it posts two shop analytics events for the item: a total, and one
 * recording whether button index 1 was pressed.
 */
using UnityEngine;
using WIEvent.Shop;

public class BuyItemDialog : ACEUIDialog
{
	[SerializeField]
	UILabel m_TitleLabel;

	[SerializeField]
	UILabel m_CaptionLabel;

	[SerializeField]
	UILabel m_DescriptionLabel;

	[SerializeField]
	UILabel m_ButtonTitleLabel;
	
	[SerializeField]
	BuyableItem m_BuyableItem;

	[SerializeField]
	UISprite m_ButtonBackgroundSprite;
	
	[SerializeField]
	PropertyBinding m_BackgroundBinding;

	public void Show (Buyable item, string buttonTitle = null, OnDialogDismissed onDismiss = null)
	{
		if (m_BackgroundBinding != null)
		{
			m_BackgroundBinding.source.target = GameSettings.Instance;
		}
		m_BuyableItem.CellItem = item;
		// With no button title given, the item's own title is used.
		m_ButtonTitleLabel.text = (buttonTitle != null) ? buttonTitle : item.Title;

		m_TitleLabel.text = item.Title;
		m_CaptionLabel.text = item.Caption;
		m_DescriptionLabel.text = item.Description;
		
		// Colour and mode items carry their own background colour; any other item falls back to
		// the current theme colour.
		var color = item as BuyableColor;
		var mode = item as BuyableMode;
		if (color != null)
		{
			m_ButtonBackgroundSprite.color = color.BGColor;
		}
		else if (mode != null)
		{
			m_ButtonBackgroundSprite.color = mode.BGColor;
		}
		else 
		{
			m_ButtonBackgroundSprite.color = GameSettings.Instance.ThemeColor;
		}

		Show(onDismiss);
	}

	protected override void OnDismissed (ACEUIDialog dialog, int buttonIndex)
	{
		base.OnDismissed (dialog, buttonIndex);
		
		// The item is read back from the cell set in Show, so Show must have run before this
		// dialog is dismissed.
		ACEGAWrapper.PostEvent(new WIEvent.Shop.Buy(m_BuyableItem.CellItem));
		ACEGAWrapper.PostEvent(new WIEvent.Shop.Buy(m_BuyableItem.CellItem, (buttonIndex == 1) ));
	}
}
