// Stand-in for NGUI 3 (Tasharen): NGUITools helpers, PropertyBinding and PropertyReference (copies a member of one component
// to a member of another every frame, by reflection).
using System;
using System.Reflection;
using UnityEngine;

public static class NGUITools
{
	/// <summary>New child at the parent's origin and on its layer, named after the type (without the "UI" prefix), holding a new T.</summary>
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		string name = typeof(T).Name;
		GameObject go = new GameObject(name.StartsWith("UI") ? name.Substring(2) : name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go.AddComponent<T>();
	}

	/// <summary>New child widget, 100x100, drawn above the object's other widgets.</summary>
	public static T AddWidget<T>(this GameObject go) where T : UIWidget
	{
		int depth = CalculateNextDepth(go);
		T w = AddChild<T>(go);
		w.width = 100;
		w.height = 100;
		w.depth = depth;
		return w;
	}

	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Math.Max(depth, w.depth);
		return depth + 1;
	}

	/// <summary>The component on the object or on its nearest parent that has one.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		return FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform t) where T : Component
	{
		for (; t != null; t = t.parent)
		{
			T comp = t.gameObject.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>Adds (or reuses) a box collider that covers the object's widget.</summary>
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		UpdateWidgetCollider(go);
		return box;
	}

	public static void UpdateWidgetCollider(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		UIWidget w = go.GetComponent<UIWidget>();
		if (box == null || w == null) return;
		box.size = new Vector3(w.width, w.height, 0f);
	}

	/// <summary>The first active camera whose culling mask includes the layer.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (Camera cam in UnityEngine.Object.FindObjectsOfType<Camera>())
		{
			if ((cam.cullingMask & mask) != 0) return cam;
		}
		return null;
	}
}

[Serializable]
public class PropertyReference
{
	public Component target;
	/// <summary>Field or property name on the target.</summary>
	public string name;

	public bool isValid { get { return target != null && !string.IsNullOrEmpty(name); } }

	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public object Get()
	{
		Type t = target.GetType();
		PropertyInfo p = t.GetProperty(name, Flags);
		if (p != null) return p.GetValue(target, null);
		FieldInfo f = t.GetField(name, Flags);
		return f != null ? f.GetValue(target) : null;
	}

	public void Set(object value)
	{
		Type t = target.GetType();
		PropertyInfo p = t.GetProperty(name, Flags);
		FieldInfo f = t.GetField(name, Flags);
		if (p != null) p.SetValue(target, value, null);
		else if (f != null) f.SetValue(target, value);
	}
}

/// <summary>Copies source to target every frame.</summary>
public class PropertyBinding : MonoBehaviour
{
	public PropertyReference source = new PropertyReference();
	public PropertyReference target = new PropertyReference();

	void Update()
	{
		if (source.isValid && target.isValid) target.Set(source.Get());
	}
}
