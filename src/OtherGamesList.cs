/*
 * Button handlers for a list of other apps. Each click handler opens the app's store page through
 * Application.OpenURL. Each info handler shows a MessageDialogFull with title, caption and
 * description taken from localization keys, and passes no callback. No state is kept, so the
 * handlers are independent of each other and can be called in any order.
 */
using UnityEngine;

public class OtherGamesList : ACEMonoBehaviour {
	
	public void OnThisOrThatClicked () {
		Application.OpenURL("market://details?id=com.example.thisorthat");
	}

	public void OnSimpleTruthsClicked () {
		Application.OpenURL("market://details?id=com.example.simpletruths");
	}

	public void OnKidsClicked () {
		Application.OpenURL("market://details?id=com.example.whatif.kids");
	}

	/// <summary>
	/// Does the same as KidsMode.OnInfoClicked, with the same keys.
	/// </summary>
	public void OnKidsInfoClicked()
	{
		ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogFull>().Show(ACELocalizedString.GetString("shop.info.kids.title"), ACELocalizedString.GetString("shop.info.kids.caption"), ACELocalizedString.GetString("shop.info.kids.description"), null);
	}

	public void OnThisOrThatInfoClicked()
	{
		ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogFull>().Show(ACELocalizedString.GetString("shop.info.thisorthat.title"), ACELocalizedString.GetString("shop.info.thisorthat.caption"), ACELocalizedString.GetString("shop.info.thisorthat.description"), null);
	}

	public void OnSimpleTruthsInfoClicked()
	{
		ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogFull>().Show(ACELocalizedString.GetString("shop.info.simpletruths.title"), ACELocalizedString.GetString("shop.info.simpletruths.caption"), ACELocalizedString.GetString("shop.info.simpletruths.description"), null);
	}
}
