using System;
using UnityEngine;

/// <summary>
/// Tab items with one page each: a click selects the item, shows its page, hides the others and
/// sends the tab's message (if any) to the receiver.
/// </summary>
public class ACEUITabBar : ACEMonoBehaviour
{
	[SerializeField]
	ACEUITabItem[] m_Items = new ACEUITabItem[0];

	[SerializeField]
	GameObject[] m_Pages = new GameObject[0];

	[SerializeField]
	GameObject m_Receiver;

	[SerializeField]
	string[] m_Messages = new string[0];

	int m_Selected = -1;

	protected override void OnAwake()
	{
		base.OnAwake();
		foreach (ACEUITabItem item in m_Items)
		{
			item.onClicked += OnItemClicked;
		}
	}

	/// <summary>
	/// The pages have started by now; the first is shown unless a tab was clicked before.
	/// </summary>
	void Start()
	{
		if (m_Selected < 0)
		{
			Show(0);
		}
	}

	void OnItemClicked(ACEUITabItem item)
	{
		int index = Array.IndexOf(m_Items, item);
		Show(index);
		if (m_Receiver != null && index < m_Messages.Length && !string.IsNullOrEmpty(m_Messages[index]))
		{
			m_Receiver.SendMessage(m_Messages[index], SendMessageOptions.DontRequireReceiver);
		}
	}

	void Show(int index)
	{
		m_Selected = index;
		for (int i = 0; i < m_Items.Length; i++)
		{
			if (i == index)
			{
				m_Items[i].OnSelected();
			}
			else
			{
				m_Items[i].OnDeselected();
			}
		}
		for (int i = 0; i < m_Pages.Length; i++)
		{
			m_Pages[i].SetActive(i == index);
		}
	}
}
