// Stand-in for NGUI 3 (Tasharen): UIRect and UIWidget, the base of every widget. Keeps state only; nothing is drawn.
using System;
using UnityEngine;

/// <summary>What changed on a rect (ACE addition used with UIPanel.onRectChanged).</summary>
[Flags]
public enum ChangeType { Size = 2 }

public abstract class UIRect : MonoBehaviour
{
	public enum Pivot { TopLeft, Center = 4 }

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	public abstract float alpha { get; set; }

	/// <summary>The nearest rect above this one (the one whose alpha multiplies this one's).</summary>
	public UIRect parent { get { return NGUITools.FindInParents<UIRect>(transform.parent); } }

	public float finalAlpha
	{
		get
		{
			UIRect p = parent;
			return alpha * (p != null ? p.finalAlpha : 1f);
		}
	}

	/// <summary>Local rect as left, bottom, right, top.</summary>
	protected abstract void GetLocalRect(out float x0, out float y0, out float x1, out float y1);

	/// <summary>Left, top, right and bottom side centres, relative to the given transform (world space when null).</summary>
	public virtual Vector3[] GetSides(Transform relativeTo)
	{
		float x0, y0, x1, y1;
		GetLocalRect(out x0, out y0, out x1, out y1);
		float cx = (x0 + x1) * 0.5f, cy = (y0 + y1) * 0.5f;
		Vector3[] sides = { new Vector3(x0, cy, 0f), new Vector3(cx, y1, 0f), new Vector3(x1, cy, 0f), new Vector3(cx, y0, 0f) };
		for (int i = 0; i < 4; i++)
		{
			sides[i] = transform.TransformPoint(sides[i]);
			if (relativeTo != null) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
		}
		return sides;
	}
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color m_Color = Color.white;
	[SerializeField] protected Pivot m_Pivot = Pivot.Center;
	[SerializeField] protected int m_Width = 100;
	[SerializeField] protected int m_Height = 100;
	[SerializeField] protected int m_Depth;
	public bool autoResizeBoxCollider;

	public Color color { get { return m_Color; } set { m_Color = value; } }
	public override float alpha { get { return m_Color.a; } set { m_Color.a = Mathf.Clamp01(value); } }

	public Pivot pivot { get { return m_Pivot; } set { m_Pivot = value; } }
	public int depth { get { return m_Depth; } set { m_Depth = value; } }
	public int width { get { return m_Width; } set { m_Width = Math.Max(value, 2); ResizeCollider(); } }
	public int height { get { return m_Height; } set { m_Height = Math.Max(value, 2); ResizeCollider(); } }
	public Vector2 localSize { get { return new Vector2(m_Width, m_Height); } }

	/// <summary>Pivot as a fraction of the size: (0,1) is top-left, (0.5,0.5) the centre.</summary>
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)m_Pivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	/// <summary>Visible when enabled, active and not fully transparent (alphas of the rects above included).</summary>
	public bool isVisible { get { return enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f; } }

	protected override void GetLocalRect(out float x0, out float y0, out float x1, out float y1)
	{
		Vector2 po = pivotOffset;
		x0 = -po.x * m_Width; y0 = -po.y * m_Height;
		x1 = x0 + m_Width; y1 = y0 + m_Height;
	}

	void ResizeCollider()
	{
		if (autoResizeBoxCollider) NGUITools.UpdateWidgetCollider(gameObject);
	}
}
