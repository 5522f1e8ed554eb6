/*
 * Holds the player's chosen game colour and game mode as settings, together with the theme colour
 * and mode title derived from them. Setting GameColor first sets ThemeColor to the colour's
 * background. Setting GameMode first sets ModeTitle. Each property is stored through
 * SetPropertyField under its own name.
 */
using UnityEngine;

public class GameSettings : ACESetting<GameSettings>
{
	[HideInInspector]
	[SerializeField]
	private BuyableColor m_GameColor;

	[SerializeField]
	[HideInInspector] 
	private BuyableMode m_Mode;

	[ACESetting(false)] [ACEExposeProperty]
	public Color ThemeColor 
	{
		get { return m_ThemeColor; }
		set { SetPropertyField("ThemeColor", ref m_ThemeColor, value); }
    }
	[HideInInspector] [SerializeField]
	private Color m_ThemeColor = Color.white;

	[ACESetting(false)] [ACEExposeProperty]
	public string ModeTitle
	{
		get { return m_ModeTitle; }
		set { SetPropertyField("ModeTitle", ref m_ModeTitle, value); }
    }
	[HideInInspector] [SerializeField]
	private string m_ModeTitle = string.Empty;
	
	[ACESetting(true)] [ACEExposeProperty]
	public BuyableColor GameColor 
	{
		get { return m_GameColor; }
		set 
		{
			// The value must not be null, since reading BGColor from a null colour throws.
			ThemeColor = value.BGColor;
			SetPropertyField("GameColor", ref m_GameColor, value); 
		}
    }
	
	[ACESetting(true)] [ACEExposeProperty]
	public BuyableMode GameMode 
	{
		get { return m_Mode; } 
		set 
		{
			// A null mode sets the title to an empty string rather than throwing.
			ModeTitle = value != null ? value.Title : string.Empty;
			SetPropertyField("GameMode", ref m_Mode, value);
		}

	}
}
