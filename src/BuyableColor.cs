using UnityEngine;
using ACE.Extensions.Unity;

/// <summary>
/// Color and BGColor work the same way as on BuyableCoinPack.
/// </summary>
public class BuyableColor : Buyable
{
	private string m_HexColor;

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
		
		set 
		{
			m_HexColor = value;
			if (m_HexColor != null)
			{
				BGColor = m_HexColor.HexToColor();
			}
		}
	}

	[Newtonsoft.Json.JsonIgnore]
	public UnityEngine.Color BGColor { get; set; }
}
