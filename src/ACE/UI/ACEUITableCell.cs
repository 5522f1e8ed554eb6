using System;
using UnityEngine;

/// <summary>
/// How many cells of an ACEUITable can be selected at once.
/// </summary>
public enum ACEUITableSelectionMode
{
	None,
	Single,
	Multiple
}

/// <summary>
/// A cell of an ACEUITable: shows one item, knows its index through the state its grid cell gives
/// it, and reports clicks to its table.
/// </summary>
public class ACEUITableCell : ACEMonoBehaviour
{
	public event Action<ACEUITableCell> onCellClicked;

	object m_CellItem;
	ACECellState m_State;
	UIWidget m_Widget;
	UIButton m_Button;
	// Serialized so that a copy made under a hidden parent (no Awake yet) carries the template's size.
	[SerializeField, HideInInspector] int m_Width, m_Height;
	[SerializeField, HideInInspector] Vector3 m_Scale;

	/// <summary>
	/// The item shown; setting it sets the cell up, unless IsValidItemType refuses its type.
	/// </summary>
	public object CellItem
	{
		get { return m_CellItem; }
		set
		{
			if (value != null && !IsValidItemType(value.GetType()))
			{
				Debug.LogError(string.Format("{0} can't show an item of type {1}!", GetType().Name, value.GetType().Name), this);
				return;
			}
			SetupCell(value);
		}
	}

	public ACEIndexPath IndexPath { get { return m_State != null ? m_State.IndexPath : new ACEIndexPath(-1, -1, -1); } }

	public bool IsSelected { get { return m_State != null && m_State.IsSelected; } }

	public UIWidget Widget
	{
		get
		{
			if (m_Widget == null)
			{
				m_Widget = GetComponent<UIWidget>();
			}
			return m_Widget;
		}
	}

	public UIButton Button
	{
		get
		{
			if (m_Button == null)
			{
				m_Button = GetComponent<UIButton>();
			}
			return m_Button;
		}
	}

	public Vector2 Size { get { return Widget.localSize; } }

	protected override void OnAwake()
	{
		base.OnAwake();
		if (Widget == null)
		{
			return;
		}
		m_Width = Widget.width;
		m_Height = Widget.height;
		m_Scale = transform.localScale;
	}

	protected virtual void SetupCell(object item)
	{
		m_CellItem = item;
	}

	protected virtual bool IsValidItemType(Type itemType)
	{
		return true;
	}

	public void SetState(ACECellState state)
	{
		m_State = state;
	}

	public void ResetState()
	{
		m_State = null;
	}

	/// <summary>
	/// Gives the cell back the size and scale it had when it was made.
	/// </summary>
	public void ResetRect()
	{
		Widget.width = m_Width;
		Widget.height = m_Height;
		transform.localScale = m_Scale;
	}

	public void SetDragEnabled(bool enabled)
	{
		foreach (var drag in GetComponents<UIDragScrollView>())
		{
			drag.enabled = enabled;
		}
	}

	public void SetParent(Transform parent)
	{
		transform.parent = parent;
	}

	/// <summary>
	/// Sent by NGUI when the cell's collider is clicked.
	/// </summary>
	protected virtual void OnClick()
	{
		if (onCellClicked != null)
		{
			onCellClicked(this);
		}
	}
}
