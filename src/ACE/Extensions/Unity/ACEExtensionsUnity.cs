using System;
using System.Globalization;
using UnityEngine;

namespace ACE.Extensions.Unity
{
	public static class ACEExtensionsUnity
	{
		/// <summary>A new empty child of parent at its origin, on parent's layer.</summary>
		public static GameObject AddChild(this GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			Attach(parent, child, true);
			return child;
		}

		public static T AddChild<T>(this GameObject parent, string name) where T : Component
		{
			return parent.AddChild(name).AddComponent<T>();
		}

		/// <summary>The child named name, made if there is none.</summary>
		public static GameObject AddUniqueChild(this GameObject parent, string name)
		{
			Transform child = parent.transform.Find(name);
			return child != null ? child.gameObject : parent.AddChild(name);
		}

		/// <summary>An active copy of prefab (which may be an inactive template) as a child of parent; returns the copy's T.</summary>
		public static T InstantiateChild<T>(this GameObject parent, GameObject prefab, bool resetTransform) where T : Component
		{
			GameObject child = (GameObject)UnityEngine.Object.Instantiate(prefab);
			Attach(parent, child, resetTransform);
			child.SetActive(true);
			return child.GetComponent<T>();
		}

		/// <summary>The first T on go or its parents that passes predicate.</summary>
		public static T FindInParents<T>(this GameObject go, Func<T, bool> predicate) where T : Component
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				T component = t.GetComponent<T>();
				if (component != null && predicate(component)) return component;
			}
			return null;
		}

		/// <summary>"rrggbb" or "rrggbbaa" (an optional leading '#') as a Color.</summary>
		public static Color HexToColor(this string hex)
		{
			hex = hex.TrimStart('#');
			Func<int, float> channel = i => int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber) / 255f;
			return new Color(channel(0), channel(2), channel(4), hex.Length >= 8 ? channel(6) : 1f);
		}

		/// <summary>Whether the rects overlap; a negative width or height counts as its mirror.</summary>
		public static bool Intersects(this Rect rect, Rect other)
		{
			return Overlap(rect.x, rect.xMax, other.x, other.xMax) && Overlap(rect.y, rect.yMax, other.y, other.yMax);
		}

		private static bool Overlap(float a0, float a1, float b0, float b1)
		{
			return Mathf.Min(a0, a1) < Mathf.Max(b0, b1) && Mathf.Min(b0, b1) < Mathf.Max(a0, a1);
		}

		/// <summary>Whether child is root or below it.</summary>
		public static bool IsInHierarchy(GameObject root, GameObject child)
		{
			for (Transform t = child.transform; t != null; t = t.parent)
				if (t == root.transform) return true;
			return false;
		}

		private static void Attach(GameObject parent, GameObject child, bool resetTransform)
		{
			Transform t = child.transform;
			t.parent = parent.transform;
			child.layer = parent.layer;
			if (!resetTransform) return;
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
		}
	}
}
