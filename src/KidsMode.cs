/*
 * Two button handlers: one opens a store page for the kids app, the other shows its localized info
 * dialog with no callback.
 */
using UnityEngine;

public class KidsMode : ACEMonoBehaviour
{
    public void OnClicked()
    {
        Application.OpenURL("market://details?id=com.example.whatif.kids");
    }

    public void OnInfoClicked()
    {
        ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogFull>().Show(ACELocalizedString.GetString("shop.info.kids.title"), ACELocalizedString.GetString("shop.info.kids.caption"), ACELocalizedString.GetString("shop.info.kids.description"), null);
    }
}
