/*
 * Offers coins plus up to two modes the player has not yet purchased, at Price 0. Reading
 * IsAvailable rebuilds the mode list from LocalDB each time. Show calls IsAvailable, then asks the
 * player through a dialog. Only a successful WIInventory.Buy leads to Consume, which grants the
 * configured coin amount and every mode in the list built most recently.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyableSpecialOffer_1 : BuyableSpecialOffer
{
	/// <summary>
	/// Serves both as the cap on collected modes and as the minimum count needed for the offer to
	/// be available.
	/// </summary>
	private const int MIN_MAX_MODES = 2;
	private List<BuyableMode> m_ModesForOffer = new List<BuyableMode>();

	public BuyableSpecialOffer_1(
		string id, 
		string name, 
		string title, 
		string caption,
		string desc)
	{
		Id = id;
		Name = name;
		Title = title;
		Caption = caption;
		Description = desc;
		
		IsVirtualItem = false;
		IgnorePurchasedState = true;
		
		Price = 0;
	}

	public List<BuyableMode> ModesForOffer
	{
		get { return m_ModesForOffer; }
	}

	public bool IsAvailable
	{
		get
		{ 
			updateModesForOffer();
			return m_ModesForOffer.Count >= MIN_MAX_MODES; 
		}
	}

	public override void Consume()
	{
		WIInventory.GiveCurrency(ACEMonoSingleton<LocalDB>.Instance.MiscSettings.SpecialOfferCoinAmount, Title);

		foreach (var mode in m_ModesForOffer) 
		{
			WIInventory.GiveItem(mode);
		}
	}

	public override void Show()
	{
		if (!IsAvailable)
			return;

		ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<ModeOfferDialog>().Show(this, (dialog, buttonIndex) =>
		{
			// Yes button:
			if (buttonIndex == 1) 
			{
				WIInventory.Buy(this, (success) =>
				{
					if (success)
					{
						Consume();
					}
				});
			}
		});
	}

	private void updateModesForOffer()
	{
		m_ModesForOffer.Clear();

		foreach (BuyableMode itemMode in ACEMonoSingleton<LocalDB>.Instance.Modes)
		{
			if (!itemMode.IsPurchased)
			{
				m_ModesForOffer.Add(itemMode);

				// Collection stops at the cap. With three unpurchased modes, only the first two in
				// LocalDB order are offered.
				if (m_ModesForOffer.Count == MIN_MAX_MODES)
					return;
			}
		}
	}
}
