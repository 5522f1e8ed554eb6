/// <summary>The shop's lists, filled by WIInventory once the store catalogue is known.</summary>
public partial class LocalDB
{
	/// <summary>
	/// The lists are created once and never replaced; WIInventory clears and refills them in place,
	/// so handlers on their onListChanged stay attached across catalogue refreshes.
	/// </summary>
	private ObservableList<BuyableMode> m_Modes = new ObservableList<BuyableMode>();
	private ObservableList<BuyableColor> m_Colors = new ObservableList<BuyableColor>();
	private ObservableList<BuyableCoinPack> m_CoinPacks = new ObservableList<BuyableCoinPack>();

	public ObservableList<BuyableMode> Modes { get { return m_Modes; } }
	public ObservableList<BuyableColor> Colors { get { return m_Colors; } }
	public ObservableList<BuyableCoinPack> CoinPacks { get { return m_CoinPacks; } }
	public MiscSettings MiscSettings { get; set; }
	/// <summary>
	/// These are replaced by a new object on each catalogue refresh.
	/// </summary>
	public BuyableWriteQuestion BuyableWriteQuestion { get; set; }
	public BuyableSpecialOffer SpecialOffer { get; set; }
}
