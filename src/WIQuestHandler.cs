using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the quests (its child components) and tells the quest list which ones are visible.
/// </summary>
public class WIQuestHandler : ACEMonoSingleton<WIQuestHandler>
{
	static Action<List<Quest>> s_OnVisibleQuestsRefreshed;
	static List<Quest> s_VisibleQuests;

	/// <summary>Raised by Refresh; a late listener gets the latest list at once.</summary>
	public static event Action<List<Quest>> OnVisibleQuestsRefreshed
	{
		add
		{
			s_OnVisibleQuestsRefreshed += value;
			if (s_VisibleQuests != null) value(s_VisibleQuests);
		}
		remove { s_OnVisibleQuestsRefreshed -= value; }
	}

	public DailyQuestionQuest DailyQuestionQuest { get { return GetQuest<DailyQuestionQuest>(); } }
	public ShareOnFacebookQuest ShareOnFacebookQuest { get { return GetQuest<ShareOnFacebookQuest>(); } }

	public T GetQuest<T>() where T : Quest
	{
		return GetComponentInChildren<T>();
	}

	/// <summary>Updates every quest's availability and raises the visible ones.</summary>
	public void Refresh()
	{
		List<Quest> visible = new List<Quest>();
		foreach (Quest quest in CachedGameObject.GetComponentsInChildren<Quest>()) {
			quest.Refresh();
			if (quest.IsVisible) visible.Add(quest);
		}
		s_VisibleQuests = visible;
		if (s_OnVisibleQuestsRefreshed != null) s_OnVisibleQuestsRefreshed(visible);
	}

	void Start()
	{
		Refresh();
	}
}
