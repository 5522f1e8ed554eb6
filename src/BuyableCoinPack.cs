using UnityEngine;
using Newtonsoft.Json;
using ACE.Extensions.Unity;

[System.Serializable]
public class BuyableCoinPack : Buyable
{
	private string m_HexColor;

	public BuyableCoinPack(
        string id, 
        int amount,
        string color,
        string icon,
        string name, 
		string title,
        string desc, 
		string caption)
    {
		Id = id;
		Name = name;
		Title = title;
        Description = desc;
		Caption = caption;
		Amount = amount;
		Color = color;
		IconName = icon;
		// Coin packs are not virtual items, so their price is held as text in PriceAsString rather
		// than in Price.
		Price = 0;
        IsVirtualItem = false;
    }

	/// <summary>
	/// Important: This value is only really useful when serializing/deserializing this object.
	/// Color is serialized and saved to local cache, if allowed, since there are many out there
	/// who can't login or access our servers.
	/// If you need a color where this is simpler to access, use BGColor instead.
	/// </summary>
	/// <value>The color.</value>
	public string Color 
	{
		get
		{
			return m_HexColor;
		}

		// A null value leaves BGColor at its previous value instead of clearing it.
		set 
		{
			m_HexColor = value;
			if (m_HexColor != null)
			{
				BGColor = m_HexColor.HexToColor();
			}
		}
	}

	/// <summary>
	/// Only the hex string is serialised; BGColor is rebuilt from it when Color is set on load.
	/// </summary>
	[JsonIgnore]
	public UnityEngine.Color BGColor { get; set; }
	public int Amount { get; set; }
    public string IconName { get; set; }
}
