using UnityEngine;

/// <summary>
/// Does what a special question asks when it is answered, and pays its reward as MainScreen does
/// for GotoShop.
/// </summary>
public class SpecialQuestionHandler : ACEMonoSingleton<SpecialQuestionHandler>
{
	const string STORE_URL = "market://details?id=com.example.whatif";
	/// <summary>CoinsDialog's store tab.</summary>
	const int STORE_TAB = 1;

	public void onRateApp(SpecialQuestion question, bool answer)
	{
		if (answer) Application.OpenURL(STORE_URL);
		Pay(question, answer);
	}

	public void onAdVideo(SpecialQuestion question, bool answer)
	{
		if (!answer)
		{
			Pay(question, false);
			return;
		}
		WIAdHandler.ShowAd(WIAdHandler.AdType.Video, (result) =>
		{
			if (result.IsRewardEligible) Pay(question, true);
		});
	}

	public void onAdInterstitial(SpecialQuestion question, bool answer)
	{
		if (answer)
		{
			// An interstitial shows only once cached; the coins dialog is the only other place that caches.
			WIAdHandler.CacheAds();
			WIAdHandler.ShowAd(WIAdHandler.AdType.Interstitial, null);
		}
		Pay(question, answer);
	}

	public void onInviteFriends(SpecialQuestion question, bool answer)
	{
		if (answer)
		{
			WIFacebookHandler.Instance.InviteFriends((count) => ACEGAWrapper.PostEvent(new WIEvent.Social.Invite(WIEvent.Social.Network.Facebook, count)));
		}
		Pay(question, answer);
	}

	public void onGotoLink(SpecialQuestion question, bool answer)
	{
		if (answer) Application.OpenURL(question.Extra);
		Pay(question, answer);
	}

	public void onBuyCoinPack(SpecialQuestion question, bool answer)
	{
		if (answer)
		{
			BuyableSpecialOffer_1 offer = LocalDB.Instance.SpecialOffer as BuyableSpecialOffer_1;
			if (offer != null && offer.IsAvailable)
			{
				offer.Show();
			}
			else
			{
				ACEDialogManager.Instance.GetDialog<CoinsDialog>().Show(STORE_TAB);
			}
		}
		Pay(question, answer);
	}

	void Pay(SpecialQuestion question, bool answer)
	{
		WIInventory.GiveCurrency(answer ? question.YesReward : question.NoReward);
	}
}
