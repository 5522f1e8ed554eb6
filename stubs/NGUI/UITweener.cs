// Stand-in for NGUI 3 (Tasharen): EventDelegate, UITweener, TweenAlpha and TweenVolume. Tweens move their value frame by frame
// (Time.deltaTime) over their duration, then run onFinished.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A method of a component is kept as its target and name, as the editor saves it (so a copy made by Instantiate
/// calls the copied component); any other callback runs as it is.</summary>
[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour m_Target;
	[SerializeField] string m_MethodName;
	Callback m_Callback;

	public EventDelegate(Callback call)
	{
		m_Target = call.Target as MonoBehaviour;
		if (m_Target != null) m_MethodName = call.Method.Name;
		else m_Callback = call;
	}

	public void Execute()
	{
		if (m_Callback != null) m_Callback();
		else if (m_Target != null) ((Callback)System.Delegate.CreateDelegate(typeof(Callback), m_Target, m_MethodName))();
	}

	/// <summary>Runs each callback of the list (a copy, so a callback may change the list).</summary>
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate del in list.ToArray()) del.Execute();
	}

	/// <summary>Replaces the list's content with the callback.</summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}
}

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float m_Factor;

	void Update()
	{
		m_Factor = duration > 0f ? Mathf.Clamp01(m_Factor + Time.deltaTime / duration) : 1f;
		OnUpdate(m_Factor);
		if (m_Factor < 1f) return;
		enabled = false;
		// A callback may Begin this tween again, which clears the list.
		EventDelegate.Execute(onFinished);
	}

	/// <summary>Applies the value at the given progress.</summary>
	protected abstract void OnUpdate(float factor);

	/// <summary>Gets or adds the tween on the object and restarts it.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.m_Factor = 0f;
		comp.onFinished.Clear();
		comp.enabled = true;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	UIRect m_Rect;
	float m_Value = 1f;

	UIRect Rect
	{
		get
		{
			if (m_Rect == null) m_Rect = GetComponent<UIRect>();
			if (m_Rect == null) m_Rect = GetComponentInChildren<UIRect>();
			return m_Rect;
		}
	}

	/// <summary>Alpha of the UIRect on this object (or below it).</summary>
	public float value
	{
		get { return Rect != null ? Rect.alpha : m_Value; }
		set { m_Value = value; if (Rect != null) Rect.alpha = value; }
	}

	protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.value = alpha;
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenVolume : UITweener
{
	public float from;
	public float to = 1f;
	AudioSource m_Source;

	public AudioSource audioSource
	{
		get
		{
			if (m_Source == null) m_Source = GetComponent<AudioSource>();
			return m_Source;
		}
	}

	/// <summary>Volume of the AudioSource on this object.</summary>
	public float value
	{
		get { return audioSource != null ? audioSource.volume : 0f; }
		set { if (audioSource != null) audioSource.volume = value; }
	}

	protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }

	public static TweenVolume Begin(GameObject go, float duration, float targetVolume)
	{
		TweenVolume comp = Begin<TweenVolume>(go, duration);
		comp.from = comp.value;
		comp.to = targetVolume;
		return comp;
	}
}
