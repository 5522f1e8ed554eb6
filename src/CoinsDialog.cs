/*
 * Coins dialog with tabs and a day-streak display. Show binds the background to the game settings.
 * The overload taking a tab index stores that index, and OnWillAppear then simulates one click on
 * the tab and resets the index. Before the dialog appears, the streak row is highlighted from the
 * daily question quest's consecutive count. After it appears, ads are cached, and selecting the
 * store tab refreshes the market items.
 */
using UnityEngine;
using WIEvent.General;

public class CoinsDialog : ACEUIDialog
{
	[SerializeField]
	PropertyBinding m_BackgroundBinding;

	[SerializeField]
	System.Collections.Generic.List<GameObject> m_DayStreakObjects;

	[SerializeField]
	System.Collections.Generic.List<GameObject> m_Tabs;

	/// <summary>
	/// -1 means no tab is requested; OnWillAppear resets the index to this after using it.
	/// </summary>
	int m_TabIndex = -1;

	public override void Show(OnDialogDismissed onDismiss = null)
	{
		if (m_BackgroundBinding != null)
		{
			m_BackgroundBinding.source.target = GameSettings.Instance;
		}
		base.Show(onDismiss);
	}

	public void Show (int tabIndex, OnDialogDismissed onDismiss = null)
	{
		m_TabIndex = tabIndex;
		Show(onDismiss);
	}

	void SetCurrentStreak (int streak)
	{
		// Clamps the streak to the range 0 to Count. With 7 streak objects, a streak of 10 becomes
		// 7 and selects the last object. A streak of 0 selects none, because object i is selected
		// only when the streak equals i+1.
		streak = streak < 0 ? 0 : streak >= m_DayStreakObjects.Count ? m_DayStreakObjects.Count : streak;
		for (int i = 0; i < m_DayStreakObjects.Count; i++)
		{
			var selected = (streak == (i+1));
			var desc = m_DayStreakObjects[i];

			UILabel[] labels = desc.GetComponentsInChildren<UILabel>();
			UIToggle[] toggles = desc.GetComponentsInChildren<UIToggle>();
			// Each streak object needs a UIWidget on its root object; otherwise this is null and
			// the alpha assignment throws.
			UIWidget widget = desc.GetComponent<UIWidget>();
			// A selected object gets full opacity, white labels and toggles on; the others get 0.6
			// opacity, black labels and toggles off.
			widget.alpha = selected ? 1f : 0.6f;
			foreach (var label in labels)
			{
				label.color = selected ? Color.white : Color.black;
			}
			foreach (var t in toggles)
			{
				t.value = selected;
			}
		}
	}

	public override void OnWillAppear ()
	{
		base.OnWillAppear ();
		
		if (m_TabIndex >= 0 && m_TabIndex < m_Tabs.Count)
		{
			// SendMessage calls OnClick on every component of that tab object that defines it.
			m_Tabs[m_TabIndex].SendMessage("OnClick");
			m_TabIndex = -1;
		}
		
		if (WIQuestHandler.Instance.DailyQuestionQuest != null)
		{
			SetCurrentStreak(WIQuestHandler.Instance.DailyQuestionQuest.CurrentDailyConsecutiveCount);
		}
		else Debug.LogError("DailyQuestionQuest has not been assigned in the editor!");
	}

	public override void OnDidAppear ()
	{
		base.OnDidAppear ();
		
		WIAdHandler.CacheAds();
	}

	protected override void OnAwake ()
	{
		base.OnAwake ();
	}

	public void OnStoreTabSelected ()
	{
		WIInventory.RefreshMarketItems();
	}
}
