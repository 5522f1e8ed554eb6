using UnityEngine;

/// <summary>
/// Paid by the first answer of a day (MainScreen clicks it on every answer). Counts the streak of
/// consecutive days; a missed day starts it again at 1.
/// </summary>
public class DailyQuestionQuest : Quest
{
	int m_LastDay;
	int m_Count;

	public DailyQuestionQuest()
	{
		m_RewardAmount = 20;
		m_IconName = "icon_quest_daily";
		m_Color = new Color(1f, 0.84f, 0.35f);
	}

	/// <summary>Answered only by playing, never from the list.</summary>
	public override bool IsVisible { get { return false; } }

	/// <summary>The running streak; 0 once a day has been missed.</summary>
	public int CurrentDailyConsecutiveCount { get { return m_LastDay >= Today - 1 ? m_Count : 0; } }

	protected override bool CheckAvailability() { return m_LastDay != Today; }

	protected override void Run()
	{
		int today = Today;
		m_Count = m_LastDay == today - 1 ? m_Count + 1 : 1;
		m_LastDay = today;
		Pay(RewardAmount);
		IsAvailable = false;
	}

	public override void OnSave(string filename)
	{
		ACEStorage.SetValue(m_LastDay, "m_LastDay", this);
		ACEStorage.SetValue(m_Count, "m_Count", this);
	}

	public override void OnLoad(string filename)
	{
		ACEStorage.GetAndSetValue("m_LastDay", this, ref m_LastDay);
		ACEStorage.GetAndSetValue("m_Count", this, ref m_Count);
	}
}
