using UnityEngine;
using ACE.Extensions.Unity;

public class BuyableWriteQuestion : Buyable
{
	private string m_HexColor;

	public BuyableWriteQuestion(
        string id, 
        int price,
        string name, 
		string title,
        string caption,
		string desc
    ) {
		Id = id;
		Price = price;
		Name = name;
		Title = title;
		Caption = caption;
        Description = desc;
        
		// This is bought with in-game currency and can be bought again, since the purchased state
		// is ignored.
		IsVirtualItem = true;
        IgnorePurchasedState = true;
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
