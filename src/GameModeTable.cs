/*
 * Lists the buyable game modes from LocalDB as a single-column table and keeps
 * GameSettings.GameMode in step with the selection. Each GameModeItem shows a mode's title and
 * color on top of BuyableItem's lock, price and sale display, and its info button shows details
 * for owned modes or a buy dialog for the rest. GameModeTable copies the mode list on every change
 * and reloads; during cell setup it selects the saved mode, or purchased modes when none is saved
 * or the saved one is not listed. Clicking a mode that is not owned starts a purchase, while
 * selecting or clicking an owned mode stores it as GameMode.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameModeItem : BuyableItem
{
    [SerializeField]
    private UILabel m_TitelLabel;
    [SerializeField]
    private UISprite m_ColorSprite;

    /// <summary>
    /// Hides the base property with one typed as BuyableMode; the cast throws if another item type
    /// is stored.
    /// </summary>
    public new BuyableMode CellItem
    {
        get { return (BuyableMode)base.CellItem; }
        set { base.CellItem = value; }
    }

    public string Titel
    {
        get { return CellItem.Title; }
        set { m_TitelLabel.text = value; }
    }

    public Color Color
    {
        get { return CellItem.BGColor; }
        set { m_ColorSprite.color = value; }
    }

    /// <summary>
    /// Owned modes show their description in a dialog whose callback does nothing; other modes get
    /// the buy dialog.
    /// </summary>
    public void OnInfoClicked()
    {
        if(CellItem.IsPurchased)
        {
            ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogFull>().Show(CellItem.Title, CellItem.Caption, CellItem.Description, (ACEUIDialog dialog, int buttonIndex) =>
            {
            });
        }
        else
        {
            ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<BuyItemDialog>().Show(CellItem, null, (dialog, buttonIndex) =>
            {
                if (buttonIndex == 1)
                {

                    WIInventory.Buy(CellItem, (success) =>
                    {
                        if (success)
                        {
                            // Re-runs setup so the lock and sale badge show the new purchased
                            // state, then calls OnClick as if the cell were tapped.
                            SetupCell(CellItem);
                            OnClick();
                        }
                    });
                }
            }); 
        }

        // Posted in both branches as soon as a dialog is shown, before the user picks any button.
        ACEGAWrapper.PostEvent(new WIEvent.General.Button("Item:Mode:Info:"+CellItem.Name));


    }

    protected override void SetupCell(object item)
    {
        base.SetupCell(item);
        var buyableMode = (BuyableMode)item;
        Titel = buyableMode.Title;
        Color = buyableMode.BGColor;
    }

    protected override bool IsValidItemType(System.Type itemType)
    {
        return itemType.Equals(typeof(BuyableMode));
    }
}

public class GameModeTable : ACEUITable<GameModeItem>
{
    private List<BuyableMode> m_GameModes = new List<BuyableMode>();

    protected override void Start()
    {
        base.Start();
        ACEMonoSingleton<LocalDB>.Instance.Modes.onListChanged += OnModesChanged;
        OnModesChanged(ACEMonoSingleton<LocalDB>.Instance.Modes);
    }

    private void OnModesChanged(List<BuyableMode> modes)
    {
        // Cells index into this copy, so they keep matching it until the next change event
        // replaces it.
        m_GameModes = new List<BuyableMode>(modes);
        Reload();
    }

    protected override int RequestsNumberOfCells(ACEUITable<GameModeItem> table)
    {
        return m_GameModes.Count;
    }

    /// <summary>
    /// One row per mode in a single column, the reverse of ColorTable's layout.
    /// </summary>
    protected override int RequestsNumberOfRows(ACEUITable<GameModeItem> table)
    {
        return m_GameModes.Count;
    }

    protected override int RequestsNumberOfColumns(ACEUITable<GameModeItem> table)
    {
        return 1;
    }

    protected override void RequestsSetupCell(ACEUITable<GameModeItem> table, GameModeItem cell, ACEIndexPath cellIndex, bool isVisible)
    {
        var mode = m_GameModes[cellIndex.index];

        cell.CellItem = mode;

        // With no saved mode, or one missing from the list, selection is requested for every
        // purchased mode as it is set up.
        if(ACESetting<GameSettings>.Instance.GameMode == null || !m_GameModes.Contains(ACESetting<GameSettings>.Instance.GameMode))
        {
            if(mode.IsPurchased)
            {
                SelectCell(cellIndex);
            }
        }
        else if (ACESetting<GameSettings>.Instance.GameMode != null && mode.Equals(ACESetting<GameSettings>.Instance.GameMode))
        {
            SelectCell(cellIndex);
        }
        else if (mode.IsPurchased && ACESetting<GameSettings>.Instance.GameMode == null)
        {
            SelectCell(cellIndex);
        }
    }

    protected override void OnCellClicked(ACEUITable<GameModeItem> table, GameModeItem cell, ACEIndexPath cellIndex)
    {
        var mode = m_GameModes[cellIndex.index];

        if(!mode.IsPurchased)
        {
            // Only button index 1 starts the purchase; after a successful one the cell is re-bound
            // and selected.
            ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<BuyItemDialog>().Show(mode, null, (dialog, buttonIndex) =>
            {
                if (buttonIndex == 1)
                {

                    WIInventory.Buy(mode, (success) =>
                    {
                        if (success)
                        {
                            cell.CellItem = mode;
                            SelectCell(cellIndex);
                        } 
                    });
                }
            });	
        }
        else
        {
            // An owned mode is stored here directly, while the analytics event is posted only from
            // OnCellSelected.
            ACESetting<GameSettings>.Instance.GameMode = mode;
        }
    }

    protected override bool RequestsCanSelectCell(ACEUITable<GameModeItem> table, ACEIndexPath cellIndex)
    {
        var mode = m_GameModes[cellIndex.index];
        // Modes that are not purchased cannot be selected.
        return mode.IsPurchased;
    }

    protected override void OnCellSelected(ACEUITable<GameModeItem> table, GameModeItem cell, ACEIndexPath cellIndex)
    {
        var mode = m_GameModes[cellIndex.index];
        ACESetting<GameSettings>.Instance.GameMode = mode;
        ACEGAWrapper.PostEvent(new WIEvent.General.Button("Item:Mode:"+mode.Name));
    }

    /// <summary>
    /// Deselecting leaves GameMode as it is until another mode is selected or clicked.
    /// </summary>
    protected override void OnCellDeselected(ACEUITable<GameModeItem> table, GameModeItem cell, ACEIndexPath cellIndex)
    {
        
    }
}
