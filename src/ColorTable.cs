/*
 * Shows the purchasable colors from LocalDB as a single-row table and keeps GameSettings.GameColor
 * in step with the selection. Start subscribes to the list's change event and loads once; each
 * change copies the list and reloads the table. While cells are set up, the cell matching the
 * saved color is selected. Clicking a color that is not owned opens a buy dialog, and a successful
 * purchase re-binds and selects that cell. Only purchased colors can be selected, and selecting
 * one stores it and posts an analytics event.
 */
using System.Collections.Generic;

public class ColorTable : ACEUITable<ColorTableItem>
{
	private List<BuyableColor> m_Colors = new List<BuyableColor>();

	protected override void Start()
	{
		base.Start();
		ACEMonoSingleton<LocalDB>.Instance.Colors.onListChanged += OnColorsChanged;
		// Calling the handler directly fills the table with the current colors without waiting for
		// a change.
		OnColorsChanged(ACEMonoSingleton<LocalDB>.Instance.Colors);
	}

	private void OnColorsChanged(List<BuyableColor> colors)
	{
		// Cells index into this copy, so they keep matching it until the next change event
		// replaces it.
		m_Colors = new List<BuyableColor>(colors);
		Reload();
	}

	protected override int RequestsNumberOfCells(ACEUITable<ColorTableItem> table)
	{
		return m_Colors.Count;
	}

	protected override int RequestsNumberOfRows(ACEUITable<ColorTableItem> table)
	{
		return 1;
	}

	protected override int RequestsNumberOfColumns(ACEUITable<ColorTableItem> table)
	{
		return m_Colors.Count;
	}

	protected override void RequestsSetupCell(ACEUITable<ColorTableItem> table, ColorTableItem cell, ACEIndexPath cellIndex, bool isVisible)
	{
		var color = m_Colors[cellIndex.index];

		cell.CellItem = color;

		// When the saved color is not in the list, selection is requested for every cell as it is
		// set up.
		if (!m_Colors.Contains(ACESetting<GameSettings>.Instance.GameColor))
		{
			SelectCell(cellIndex);		
		}
		
		// Because && binds tighter than ||, this selects the saved color's cell, or, when no color
		// is saved, any purchased color.
		if (ACESetting<GameSettings>.Instance.GameColor != null && color.Equals(ACESetting<GameSettings>.Instance.GameColor) ||
		    color.IsPurchased && ACESetting<GameSettings>.Instance.GameColor == null)
		{
			
			SelectCell(cellIndex.row, cellIndex.column);
		}
	}

	protected override void OnCellClicked(ACEUITable<ColorTableItem> table, ColorTableItem cell, ACEIndexPath cellIndex)
	{
		var color = m_Colors[cellIndex.index];

		if (!color.IsPurchased)
		{
			ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<BuyItemDialog>().Show(color, null, (dialog, buttonIndex) =>
			{
				// Only button index 1 starts the purchase; any other button just closes the
				// dialog.
				if(buttonIndex == 1)
				{

					WIInventory.Buy(color, (success) =>
					{
						if (success)
						{
							cell.CellItem = color;
							SelectCell(cellIndex);
						} 
					});
				}
			});	
		}
	}

	protected override bool RequestsCanSelectCell(ACEUITable<ColorTableItem> table, ACEIndexPath cellIndex)
	{
		var color = m_Colors[cellIndex.index];
		return color.IsPurchased;
	}

	protected override void OnCellSelected(ACEUITable<ColorTableItem> table, ColorTableItem cell, ACEIndexPath cellIndex)
	{
		var color = m_Colors[cellIndex.index];
		ACESetting<GameSettings>.Instance.GameColor = color;
        
		// The event name ends with the color's name, giving one event per color.
		ACEGAWrapper.PostEvent(new WIEvent.General.Button("Item:Color:"+color.Name));
	}
}
