/*
 * Table cell that shows a submitted question's two texts and the vote result for its majority
 * group. SetupCell copies the question's fields into the labels through write-only setters whose
 * getters read back from CellItem. Approval decides whether the not-approved label or the
 * percentage group is shown, and the majority answer sets the answer label and the color of every
 * label in the percentage group.
 */
using UnityEngine;

public class QuestionTableItem : ACEUITableCell
{
	[SerializeField]
	private UILabel m_WhatIfLabel;
	[SerializeField]
	private UILabel m_ButLabel;
	[SerializeField]
	private UILabel m_NotApprovedLabel;
	[SerializeField]
	private UILabel m_PercentageLabel;
	[SerializeField]
	private UILabel m_PercentageValueLabel;
	[SerializeField]
	private GameObject m_PercentageLabelsParent;

	public Question CellItem
	{
		get { return (Question)base.CellItem; }
		set { base.CellItem = value; }
	}

	public string Gift
	{
		get { return CellItem.Gift; }
		set { m_WhatIfLabel.text = value; }
	}

	public string Curse
	{
		get { return CellItem.Curse; }
		set { m_ButLabel.text = value; }
	}

	private int Percentage
	{
		// For example, 72 is shown as "72%".
		set { m_PercentageValueLabel.text = value + "%"; }
		get { return CellItem.MajorityPercentageGroup; }
	}

	private bool IsApproved
	{
		set
		{
			m_NotApprovedLabel.cachedGameObject.SetActive(!CellItem.IsApproved);
			m_PercentageLabelsParent.SetActive(CellItem.IsApproved);
		}
		get { return CellItem.IsApproved; }
	}

	private bool m_IsMajorityYes;

	private bool IsMajorityYes
	{
		set
		{
			m_IsMajorityYes = value;
			// The answer text is looked up through localization rather than written out.
			m_PercentageLabel.text = m_IsMajorityYes ? ACELocalizationManager.GetString("global.Yes") : ACELocalizationManager.GetString("global.No");

			var overlayColor = (m_IsMajorityYes || !CellItem.IsApproved) ? Color.white : Color.black; //make white if yes or not approved
			// Every UILabel under the percentage parent is recolored, including the percentage
			// value label.
			var textLabels = m_PercentageLabelsParent.GetComponentsInChildren<UILabel>();
			foreach (var textLabel in textLabels)
			{
				textLabel.color = overlayColor;
			}
		}
		get { return CellItem.IsMajorityYesGroup; }
	}

	protected override void SetupCell(object item)
	{
		base.SetupCell(item);

		Gift = CellItem.Gift;
		Curse = CellItem.Curse;

		Percentage = CellItem.MajorityPercentageGroup;
		IsApproved = CellItem.IsApproved;
		IsMajorityYes = CellItem.IsMajorityYesGroup;

	}
}
