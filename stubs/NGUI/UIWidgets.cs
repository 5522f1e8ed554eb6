// Stand-in for NGUI 3 (Tasharen): labels, sprites, atlas/font assets, buttons, toggles and inputs. They keep their state; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }

public class UILabel : UIWidget
{
	[SerializeField] string m_Text = "";
	[SerializeField] UIFont m_Font;

	public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	public UIFont bitmapFont { get { return m_Font; } set { m_Font = value; } }
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced }

	[SerializeField] UIAtlas m_Atlas;
	[SerializeField] string m_SpriteName;
	[SerializeField] Type m_Type = Type.Simple;

	public UIAtlas atlas { get { return m_Atlas; } set { m_Atlas = value; } }
	public string spriteName { get { return m_SpriteName; } set { m_SpriteName = value; } }
	public Type type { get { return m_Type; } set { m_Type = value; } }
}

public class UIButton : MonoBehaviour
{
	/// <summary>What a click runs (wired in the editor).</summary>
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}

public class UIToggle : MonoBehaviour
{
	/// <summary>Toggles sharing a non-zero group: one on at a time.</summary>
	public int group;
	public bool startsActive;
	public bool optionCanBeNone;
	bool m_Active;
	bool m_Started;

	/// <summary>Before Start this only sets startsActive; afterwards turning a grouped toggle off is refused unless optionCanBeNone.</summary>
	public bool value
	{
		get { return m_Started ? m_Active : startsActive; }
		set
		{
			if (!m_Started) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void Start()
	{
		m_Active = startsActive;
		m_Started = true;
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state)
	{
		if (m_Active == state) return;
		if (group != 0 && state)
		{
			foreach (UIToggle t in FindObjectsOfType<UIToggle>())
			{
				if (t != this && t.enabled && t.group == group) t.Set(false);
			}
		}
		m_Active = state;
	}
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	[SerializeField] string m_Value = "";
	[SerializeField] string m_DefaultText;

	/// <summary>Shown by the label while the value is empty.</summary>
	public string defaultText
	{
		get { return m_DefaultText ?? ""; }
		set { m_DefaultText = value; UpdateLabel(); }
	}

	public string value
	{
		get { return m_Value; }
		set { m_Value = value ?? ""; UpdateLabel(); }
	}

	void Awake()
	{
		if (label == null) label = NGUITools.AddChild<UILabel>(gameObject);
		else if (m_DefaultText == null) m_DefaultText = label.text;
		UpdateLabel();
	}

	void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(m_Value) ? defaultText : m_Value;
	}
}
