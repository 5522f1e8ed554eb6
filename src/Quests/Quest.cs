using System;
using UnityEngine;

/// <summary>
/// A quest that pays coins. It lives as a child of WIQuestHandler; its texts come from the strings
/// file ("quest.TYPE.title/description"), its reward, icon and colour from its fields.
/// </summary>
public class Quest : ACEMonoBehaviour, IStorable
{
	[SerializeField] protected int m_RewardAmount = 10;
	[SerializeField] protected string m_IconName = "icon_quest";
	[SerializeField] protected Color m_Color = Color.white;

	bool m_IsAvailable = true;

	public event Action<Quest, bool> OnAvailabilityChange = (q, a) => { };

	public Color Color { get { return m_Color; } }
	public int RewardAmount { get { return m_RewardAmount; } }
	public string IconName { get { return m_IconName; } }
	public string Type { get { return GetType().Name; } }
	public string Title { get { return ACELocalizationManager.GetString("quest." + Type + ".title"); } }
	public string Description { get { return ACELocalizationManager.GetString("quest." + Type + ".description", RewardAmount); } }
	/// <summary>Whether the quest list shows this quest.</summary>
	public virtual bool IsVisible { get { return true; } }

	public bool IsAvailable
	{
		get { return m_IsAvailable; }
		protected set
		{
			if (m_IsAvailable == value) return;
			m_IsAvailable = value;
			OnAvailabilityChange(this, value);
		}
	}

	/// <summary>Today as a day number, so yesterday is Today - 1.</summary>
	protected static int Today { get { return (int)(DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay); } }

	/// <summary>Runs the quest if it is available; an unavailable quest does nothing.</summary>
	public void Click()
	{
		Refresh();
		if (IsAvailable) Run();
	}

	public void Refresh()
	{
		IsAvailable = CheckAvailability();
	}

	protected virtual bool CheckAvailability() { return true; }

	protected virtual void Run() { }

	/// <summary>Gives the coins and posts the Completed event.</summary>
	protected void Pay(int amount)
	{
		WIInventory.GiveCurrency(amount, "Quest:" + Type);
		ACEGAWrapper.PostEvent(new WIEvent.Game.Quest.Completed(this));
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		ACEStorage.RegisterSavingListener(OnSave);
		ACEStorage.RegisterLoadedListener(OnLoad);
	}

	public virtual void OnSave(string filename) { }

	public virtual void OnLoad(string filename) { }
}
