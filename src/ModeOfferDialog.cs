/*
 * Shows a special offer that bundles two game modes with coins. Show fills the labels from the
 * offer, marks both modes as purchased at a 100% sale, and adds their prices to the coin reward to
 * give a total value. The particle emitters start once the dialog has appeared, stop emitting when
 * it starts to close, and are cleared when it is gone.
 */
using UnityEngine;

public class ModeOfferDialog : ACEUIDialog {
	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_DescriptionLabel;
	[SerializeField] UILabel m_ConfirmationLabel;
	[SerializeField] UILabel m_CoinRewardAmountLabel;
	[SerializeField] UILabel m_TotalValueTitleLabel;
	[SerializeField] UILabel m_TotalValueLabel;
	[SerializeField] GameModeItem m_GameMode1;
	[SerializeField] GameModeItem m_GameMode2;
	[SerializeField] UILabel m_PriceLabel;
	[SerializeField] ParticleEmitter[] m_ParticleEmitters;

	private BuyableSpecialOffer_1 m_SpecialOffer;

	void Start() {
		// The subscription stays while the dialog is hidden, until it is destroyed. It re-reads the
		// price because store prices may arrive after Show has filled the label.
		WIInventory.OnInventoryCoinPacksChange += WIInventory_OnInventoryCoinPacksChange;
	}

	void OnDestroy() {
		WIInventory.OnInventoryCoinPacksChange -= WIInventory_OnInventoryCoinPacksChange;
	}

	void WIInventory_OnInventoryCoinPacksChange(System.Collections.Generic.List<BuyableCoinPack> obj) {
		// A coin-pack update that arrives before any Show has no offer to price and is ignored.
		if (m_SpecialOffer == null) {
			return;
		}
		m_PriceLabel.text = m_SpecialOffer.PriceAsString;
	}

	public void Show(BuyableSpecialOffer_1 specialOffer, OnDialogDismissed onDismiss = null) {
		WIInventory.RefreshMarketItems();

		m_SpecialOffer = specialOffer;
		m_TitleLabel.text = specialOffer.Title;
		m_DescriptionLabel.text = specialOffer.Description;
		m_ConfirmationLabel.text = ACELocalizedString.GetString("dialog.offer.confirm");

		// ModesForOffer needs at least two entries, or index 1 throws.
		m_GameMode1.CellItem = specialOffer.ModesForOffer[0];
		m_GameMode2.CellItem = specialOffer.ModesForOffer[1];

		m_GameMode1.IsPurchased = true;
		m_GameMode2.IsPurchased = true;
		m_GameMode1.SalePercentage = 100;
		m_GameMode2.SalePercentage = 100;

		int rewardAmount = ACEMonoSingleton<LocalDB>.Instance.MiscSettings.SpecialOfferCoinAmount;
		// Price is read after the sale settings above are applied. For example, a coin amount of
		// 500 with modes priced 300 and 200 shows +500¶ and a total of 1000¶.
		int totalValue = rewardAmount + m_GameMode1.Price + m_GameMode2.Price;
		m_CoinRewardAmountLabel.text = "+" + rewardAmount.ToString() + "¶";
		m_TotalValueTitleLabel.text = ACELocalizedString.GetString("dialog.offer.totalvalue");
		m_TotalValueLabel.text = totalValue.ToString() + "¶";
		m_PriceLabel.text = specialOffer.PriceAsString;

		base.Show(onDismiss);
	}

	public override void OnDidAppear() {
		base.OnDidAppear();
		foreach (var item in m_ParticleEmitters) {
			item.emit = true;
		}
	}

	public override void OnWillDismiss() {
		base.OnWillDismiss();
		// Emission stops as the close begins; particles already alive remain until OnDidDismiss
		// clears them.
		foreach (var item in m_ParticleEmitters) {
			item.emit = false;
		}
	}

	public override void OnDidDismiss() {
		base.OnDidDismiss();
		foreach (var item in m_ParticleEmitters) {
			item.ClearParticles();
		}
	}
}
