/// <summary>
/// Shop tab whose only action opens the game mode info dialog.
/// </summary>
public class ShopTab : ACEMonoBehaviour 
{
    public void OnGameModeInfoClicked()
    {
        ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogFull>().Show(
                    ACELocalizationManager.GetString("dialog.info.modes.title"),
                    ACELocalizationManager.GetString("dialog.info.modes.caption"),
                    ACELocalizationManager.GetString("dialog.info.modes.description"),
                   null);
    }
}
