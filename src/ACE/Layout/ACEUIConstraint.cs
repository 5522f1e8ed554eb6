using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ACE.UI.Layout
{
	public enum ConstraintAttribute { Left, Right, Top, Bottom }

	/// <summary>
	/// Anchors the chosen sides of the widget or panel on this object to the same sides of the
	/// nearest rect above it, at the given offsets (in the parent's space; right/top offsets
	/// are usually negative for an inset).
	/// </summary>
	public class ACEUIConstraint : MonoBehaviour
	{
		[SerializeField] private bool m_Left, m_Right, m_Top, m_Bottom;
		[SerializeField] private float m_LeftOffset, m_RightOffset, m_TopOffset, m_BottomOffset;
		private Vector3[] m_LastParentSides;

		public bool IsConstrained(ConstraintAttribute attribute)
		{
			switch (attribute)
			{
				case ConstraintAttribute.Left: return m_Left;
				case ConstraintAttribute.Right: return m_Right;
				case ConstraintAttribute.Top: return m_Top;
				default: return m_Bottom;
			}
		}

		private void OnEnable() { Apply(true); }

		/// <summary>Moves and sizes the rect to its anchors; unless forced, only when the parent's sides moved.</summary>
		public void Apply(bool force)
		{
			UIRect rect = GetComponent<UIRect>();
			if (rect == null || rect.parent == null) return;
			Transform space = transform.parent;
			Vector3[] p = rect.parent.GetSides(space);
			if (!force && m_LastParentSides != null && p.SequenceEqual(m_LastParentSides)) return;
			m_LastParentSides = p;
			// Sides are left, top, right, bottom (NGUI's order).
			Vector3[] s = rect.GetSides(space);
			float left = m_Left ? p[0].x + m_LeftOffset : s[0].x;
			float right = m_Right ? p[2].x + m_RightOffset : s[2].x;
			float top = m_Top ? p[1].y + m_TopOffset : s[1].y;
			float bottom = m_Bottom ? p[3].y + m_BottomOffset : s[3].y;
			Vector2 pivot = new Vector2(0.5f, 0.5f);
			UIWidget widget = rect as UIWidget;
			UIPanel panel = rect as UIPanel;
			if (widget != null)
			{
				pivot = widget.pivotOffset;
				widget.width = Mathf.RoundToInt(right - left);
				widget.height = Mathf.RoundToInt(top - bottom);
			}
			else if (panel != null)
			{
				panel.width = right - left;
				panel.height = top - bottom;
			}
			transform.localPosition = new Vector3(left + pivot.x * (right - left), bottom + pivot.y * (top - bottom), transform.localPosition.z);
		}
	}

	public static class ACEUIConstraintExtensions
	{
		/// <summary>Whether the given side of rect is anchored by an ACEUIConstraint.</summary>
		public static bool IsConstrained(this UIRect rect, ConstraintAttribute attribute)
		{
			ACEUIConstraint constraint = rect.GetComponent<ACEUIConstraint>();
			return constraint != null && constraint.IsConstrained(attribute);
		}
	}
}

public static class ACEUIConstraintHandler
{
	/// <summary>Re-applies every active constraint, parents before children.</summary>
	public static void UpdateAllConstraints(bool force)
	{
		List<ACE.UI.Layout.ACEUIConstraint> constraints = new List<ACE.UI.Layout.ACEUIConstraint>(Object.FindObjectsOfType<ACE.UI.Layout.ACEUIConstraint>());
		constraints.Sort((a, b) => Depth(a.transform).CompareTo(Depth(b.transform)));
		foreach (ACE.UI.Layout.ACEUIConstraint constraint in constraints)
			constraint.Apply(force);
	}

	private static int Depth(Transform t)
	{
		int depth = 0;
		for (; t.parent != null; t = t.parent) depth++;
		return depth;
	}
}
