/*
 * Lists the user's own questions, one per row. It copies LocalDB's UserQuestions at start and on
 * every change, then rebuilds the table; tapping a row opens the stats dialog for that question.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestionTable : ACEUITable<QuestionTableItem> {
	List<Question> m_Questions = new List<Question>();

	protected override void Start () {
		base.Start();
		LocalDB.Instance.UserQuestions.onListChanged += OnUserQuestionsChanged;
		// The subscription only catches later changes, so the current list is loaded once by hand.
		OnUserQuestionsChanged(LocalDB.Instance.UserQuestions);
	}

	protected override void OnDestroy () {
		base.OnDestroy();
		// LocalDB.Instance would make a new database while the scene closes, so only a live one is used.
		LocalDB db = FindObjectOfType<LocalDB>();
		if (db) db.UserQuestions.onListChanged -= OnUserQuestionsChanged;
	}

	public void OnUserQuestionsChanged(List<Question> questions) {
		// The copy keeps the rows fixed if the source list changes later without an event, until
		// the next change arrives.
		m_Questions = new List<Question>(questions);
		Reload();
	}

	protected override int RequestsNumberOfCells(ACEUITable<QuestionTableItem> table) {
		return m_Questions.Count;
	}
	
	protected override int RequestsNumberOfRows(ACEUITable<QuestionTableItem> table) {
		return m_Questions.Count;
	}

	protected override int RequestsNumberOfColumns(ACEUITable<QuestionTableItem> table) {
		return 1;
	}

	protected override void RequestsSetupCell (ACEUITable<QuestionTableItem> table, QuestionTableItem cell, ACEIndexPath cellIndex, bool isVisible) {
		// cellIndex.index indexes the copy, which has one entry per row.
		Question question = m_Questions[cellIndex.index];
		cell.CellItem = question;
	}

	protected override void OnCellClicked(ACEUITable<QuestionTableItem> table, QuestionTableItem cell, ACEIndexPath cellIndex) {
		Question question = cell.CellItem;
		ACEDialogManager.Instance.GetDialog<QuestionStatsDialog>().Show(question);
		ACEGAWrapper.PostEvent(new WIEvent.General.Button ("Item:MyQuestion"));
	}
}
