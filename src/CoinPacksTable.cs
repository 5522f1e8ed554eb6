/*
 * Lists the coin packs held by the LocalDB singleton as a single-column table, one cell per pack.
 * It copies the pack list and reloads whenever the database reports a change. It shows a loading
 * widget while a market purchase runs and ignores clicks while that widget is active. Clicking a
 * cell starts a purchase through WIInventory and posts a button analytics event naming the pack.
 */
using UnityEngine;
using System.Collections.Generic;
using WIEvent.Shop;
using WIEvent.General;

public class CoinPacksTable : ACEUITable<CoinPackTableItem>
{
	[SerializeField]
	UIWidget m_LoadingWidget;

	List<BuyableCoinPack> m_CoinPacks;

	// Use this for initialization
	protected override void Start () 
	{
		base.Start();

		// Each subscription made here is removed in OnDestroy; the direct call below fills the
		// table with the packs already present.
		ACEMonoSingleton<LocalDB>.Instance.CoinPacks.onListChanged += OnCoinPacksChanged;
		
		WIInventory.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
		WIInventory.OnMarketPurchaseEnded += OnMarketPurchaseEnded;
		
		OnCoinPacksChanged(ACEMonoSingleton<LocalDB>.Instance.CoinPacks);
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy();
		WIInventory.OnMarketPurchaseStarted -= OnMarketPurchaseStarted;
		WIInventory.OnMarketPurchaseEnded -= OnMarketPurchaseEnded;
		// LocalDB.Instance would make a new database while the scene closes, so only a live one is used.
		LocalDB db = FindObjectOfType<LocalDB>();
		if (db)
			db.CoinPacks.onListChanged -= OnCoinPacksChanged;
	}

	void OnCoinPacksChanged (List<BuyableCoinPack> packs)
	{
		// The list is copied, so rows reflect the database only as of the last change event; a
		// null list gives an empty table.
		if (packs == null)
			m_CoinPacks = new List<BuyableCoinPack>() ;
		else
			m_CoinPacks = new List<BuyableCoinPack>( packs );
		
		if (m_CoinPacks != null)
		{
			Reload();
		}
	}

	/// <summary>
	/// Cells and rows are both the pack count because the table has exactly one column.
	/// </summary>
	protected override int RequestsNumberOfCells (ACEUITable<CoinPackTableItem> table)
	{
		return m_CoinPacks.Count;
	}

	protected override int RequestsNumberOfRows (ACEUITable<CoinPackTableItem> table)
	{
		return m_CoinPacks.Count;
	}

	protected override int RequestsNumberOfColumns (ACEUITable<CoinPackTableItem> table)
	{
		return 1;
	}

	protected override void RequestsSetupCell (ACEUITable<CoinPackTableItem> table, CoinPackTableItem cell, ACEIndexPath cellIndex, bool isVisible)
	{
		var pack = m_CoinPacks[cellIndex.index];
		cell.CellItem = pack;
	}

	protected override void OnCellClicked (ACEUITable<CoinPackTableItem> table, CoinPackTableItem cell, ACEIndexPath cellIndex)
	{
		// An active loading widget means a purchase is in progress, so further clicks are dropped.
		if (m_LoadingWidget.gameObject.activeSelf)
			return;
		
		var pack = m_CoinPacks[cellIndex.index];
		WIInventory.Buy(pack, (success) => {
		});
		// A pack named Gold posts the button name "Item:Store:Gold".
		ACEGAWrapper.PostEvent(new WIEvent.General.Button("Item:Store:" + pack.Name));
	}

	void OnMarketPurchaseStarted ()
	{
		m_LoadingWidget.cachedGameObject.SetActive(true);
	}

	void OnMarketPurchaseEnded (bool succeeded)
	{
		m_LoadingWidget.cachedGameObject.SetActive(false);
	}
}
