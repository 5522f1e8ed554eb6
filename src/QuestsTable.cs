/*
 * Lists the quests that WIQuestHandler reports as visible, one per row. The table reloads when the
 * visible set is refreshed or when any listed quest changes availability. A tap posts an analytics
 * event only for available quests, then forwards the tap to the quest.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestsTable : ACEUITable<QuestTableItem> {
	List<Quest> m_Quests;
	/// <summary>
	/// Quests that already have an availability listener; entries are never removed, so a quest
	/// that leaves the list and comes back is not subscribed again.
	/// </summary>
	HashSet<Quest> m_ListenedQuests = new HashSet<Quest>();

	protected override void OnAwake() {
		base.OnAwake();
		WIQuestHandler.OnVisibleQuestsRefreshed += OnQuestsChanged;
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		WIQuestHandler.OnVisibleQuestsRefreshed -= OnQuestsChanged;
	}

	void OnQuestsChanged(List<Quest> quests) {
		// The copy keeps row lookups stable against later changes to the handler's list.
		m_Quests = new List<Quest>(quests);
		// Each quest gets its availability listener once, also one that first appears in a later
		// refresh.
		m_Quests.ForEach((quest) => {
			if (m_ListenedQuests.Add(quest)) {
				quest.OnAvailabilityChange += (q, availability) => {
					Reload();
				};
			}
		});
		Reload();
	}

	protected override int RequestsNumberOfCells(ACEUITable<QuestTableItem> table) {
		return m_Quests.Count;
	}

	protected override int RequestsNumberOfRows(ACEUITable<QuestTableItem> table) {
		return m_Quests.Count;
	}

	protected override int RequestsNumberOfColumns(ACEUITable<QuestTableItem> table) {
		return 1;
	}

	protected override void RequestsSetupCell(ACEUITable<QuestTableItem> table, QuestTableItem cell, ACEIndexPath cellIndex, bool isVisible) {
		Quest quest = m_Quests[cellIndex.index];
		cell.CellItem = quest;
	}

	protected override void OnCellClicked(ACEUITable<QuestTableItem> table, QuestTableItem cell, ACEIndexPath cellIndex) {
		base.OnCellClicked(table, cell, cellIndex);
		
		Quest quest = m_Quests[cellIndex.index];
		if (quest.IsAvailable) {
			ACEGAWrapper.PostEvent(new WIEvent.General.Button("Item:Quest:" + quest.Type));
		}
		// The quest gets the click whether or not it is available; only the analytics event
		// depends on availability.
		quest.Click();
	}
}
