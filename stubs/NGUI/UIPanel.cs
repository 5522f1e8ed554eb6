// Stand-in for NGUI 3 (Tasharen): UIPanel (with the game's non-stock width/height setters, onRectChanged and IgnoreIfDisabled),
// UIDrawCall.Clipping, UIRoot, UICamera, UIScrollView and UIDragScrollView. Nothing is rendered and no input is read.
using System;
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, SoftClip = 3 }
}

public class UIPanel : UIRect
{
	[SerializeField] float m_Alpha = 1f;
	[SerializeField] int m_Depth;
	[SerializeField] float m_Width;
	[SerializeField] float m_Height;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	/// <summary>Centre of the clip region in local space (moves opposite to the panel when scrolled).</summary>
	public Vector2 clipOffset;
	public bool IgnoreIfDisabled;
	public event Action<UIRect, ChangeType> onRectChanged;

	public override float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
	public int depth { get { return m_Depth; } set { m_Depth = value; } }

	/// <summary>Clip size; an unclipped panel that was never sized reports the view size of its root.</summary>
	public float width
	{
		get { return m_Width > 0f || clipping != UIDrawCall.Clipping.None ? m_Width : ViewSize().x; }
		set { SetSize(value, m_Height); }
	}

	public float height
	{
		get { return m_Height > 0f || clipping != UIDrawCall.Clipping.None ? m_Height : ViewSize().y; }
		set { SetSize(m_Width, value); }
	}

	void SetSize(float w, float h)
	{
		if (w == m_Width && h == m_Height) return;
		m_Width = w; m_Height = h;
		if (onRectChanged != null) onRectChanged(this, ChangeType.Size);
	}

	Vector2 ViewSize()
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		if (root == null || Screen.height <= 0) return new Vector2(Screen.width, Screen.height);
		return new Vector2((float)Screen.width * root.manualHeight / Screen.height, root.manualHeight);
	}

	protected override void GetLocalRect(out float x0, out float y0, out float x1, out float y1)
	{
		float w = width * 0.5f, h = height * 0.5f;
		x0 = clipOffset.x - w; x1 = clipOffset.x + w;
		y0 = clipOffset.y - h; y1 = clipOffset.y + h;
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class UICamera : MonoBehaviour
{
	public delegate void OnScreenResize();

	/// <summary>Receives a copy of every UI event.</summary>
	public static GameObject genericEventHandler;
	public static OnScreenResize onScreenResize;
	static int s_Width = -1, s_Height = -1;

	/// <summary>A new session (EngineHost.Reset) starts without the old session's handlers.</summary>
	internal static void Reset() { genericEventHandler = null; onScreenResize = null; s_Width = s_Height = -1; }

	void Update()
	{
		if (s_Width == Screen.width && s_Height == Screen.height) return;
		bool first = s_Width < 0;
		s_Width = Screen.width; s_Height = Screen.height;
		if (!first && onScreenResize != null) onScreenResize();
	}
}

public class UIScrollView : MonoBehaviour
{
	/// <summary>Scrolls: moves the panel and its clip region the other way, so the content moves under the clip.</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		GetComponent<UIPanel>().clipOffset -= (Vector2)relative;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
