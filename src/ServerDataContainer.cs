using System.Collections.Generic;

/// <summary>The store catalogue the server sends: its version, the settings, the modes and colours.</summary>
public class ServerDataContainer
{
	public int StoreVersion { get; set; }
	public MiscSettings MiscSettings { get; set; }
	public List<BuyableMode> BuyableModes { get; set; }
	public List<BuyableColor> BuyableColors { get; set; }
}
