// Stands in for UnityEngine.Object (Unity engine): names, Unity's null rules, Destroy, Instantiate, FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		internal string m_Name;

		public string name
		{
			get { Component c = this as Component; return c != null && (object)c.gameObject != null ? c.gameObject.name : m_Name; }
			set { Component c = this as Component; if (c != null && (object)c.gameObject != null) c.gameObject.name = value; else m_Name = value; }
		}

		public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null) && !exists.m_Destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			bool xn = !x, yn = !y;
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) EngineHost.DestroyLater(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj) EngineHost.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.m_DontDestroy = true;
		}

		/// <summary>
		/// Clone casts to GameObject, so passing a component throws here; Unity instead copies that
		/// component's whole GameObject and returns the copied component.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Clone(original); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { foreach (Object o in EngineHost.FindAll(type)) return o; return null; }
		public static T[] FindObjectsOfType<T>() where T : Object { List<T> l = new List<T>(); foreach (Object o in EngineHost.FindAll(typeof(T))) l.Add((T)o); return l.ToArray(); }
		public static Object[] FindObjectsOfType(Type type) { return new List<Object>(EngineHost.FindAll(type)).ToArray(); }
	}
}
