// Stands in for the Unity player loop (Unity engine): object registry, lifecycle messages, frames,
// coroutines, deferred destroys, scene loads and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static event Action FrameStarted;
		public static event Action<string> Output;
		public static event Action Resetting;
		public static Func<int, bool> SceneLoader;

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Routines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> s_Doomed = new List<KeyValuePair<Object, double>>();
		static readonly List<KeyValuePair<int, AsyncOperation>> s_Loads = new List<KeyValuePair<int, AsyncOperation>>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();
		static readonly object s_Lock = new object();
		internal static double s_Time;
		static int s_Deferring;
		const double Eps = 1e-5;

		public static void Print(string line)
		{
			lock (s_Lock) Console.WriteLine(line);
			Output?.Invoke(line);
		}

		public static void Reset()
		{
			Resetting?.Invoke();
			foreach (GameObject go in s_Objects) { go.m_Destroyed = true; foreach (Component c in go.m_Components) c.m_Destroyed = true; }
			s_Objects.Clear(); s_Behaviours.Clear(); s_Routines.Clear(); s_Doomed.Clear(); s_Loads.Clear();
			s_Time = 0; s_Deferring = 0;
			Time.frameCount = 0; Time.deltaTime = 0;
			Screen.width = 640; Screen.height = 1136;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Application.targetFrameRate = -1;
		}

		public static void Frame(float deltaTime)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime;
			s_Time += deltaTime;
			FrameStarted?.Invoke();
			RunLoads();
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (b.m_Live && !b.m_Started && !b.m_Destroyed)
				{
					b.m_Started = true;
					IEnumerator e = Call(b, "Start") as IEnumerator;
					if (e != null) b.StartCoroutine(e);
				}
			foreach (MonoBehaviour b in s_Behaviours.ToArray()) if (b.m_Live && b.m_Started) Call(b, "Update");
			RunRoutines(false);
			foreach (MonoBehaviour b in s_Behaviours.ToArray()) if (b.m_Live && b.m_Started) Call(b, "LateUpdate");
			RunRoutines(true);
			foreach (KeyValuePair<Object, double> d in s_Doomed.ToArray())
				if (d.Value <= s_Time + Eps) { s_Doomed.Remove(d); DestroyNow(d.Key); }
		}

		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }
		public static void Quit() { Broadcast("OnApplicationQuit"); }
		static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray()) if (b.m_Awoken && !b.m_Destroyed) Call(b, message, args);
		}

		// ---- objects and lifecycle ----
		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.m_Components.ToArray()) if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static Component Attach(GameObject go, Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!r.m_Type0.IsAssignableFrom(type) && go.GetComponent(r.m_Type0) == null) Attach(go, r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) s_Behaviours.Add(b);
			return c;
		}

		/// Brings Awake/OnEnable/OnDisable of a hierarchy in line with its active and enabled state.
		internal static void Sync(GameObject go)
		{
			if (go.m_Destroyed || s_Deferring > 0) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.m_Destroyed) continue;
				if (!b.m_Awoken && go.activeInHierarchy) { b.m_Awoken = true; Call(b, "Awake"); }
				bool on = !b.m_Destroyed && b.enabled && go.activeInHierarchy;
				if (on && !b.m_Live) { b.m_Live = true; Call(b, "OnEnable"); }
				else if (!on && b.m_Live)
				{
					b.m_Live = false;
					Call(b, "OnDisable");
					if (!go.activeInHierarchy) StopRoutines(b);
				}
			}
			foreach (Transform t in go.transform.m_Children.ToArray()) Sync(t.gameObject);
		}

		internal static void DestroyLater(Object o, float t) { s_Doomed.Add(new KeyValuePair<Object, double>(o, s_Time + t)); }

		/// <summary>
		/// Destroying a Transform is silently ignored here, whereas Unity refuses it with an error.
		/// </summary>
		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (go != null)
			{
				Kill(go);
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
			}
			else if (comp != null && !(comp is Transform)) { Kill(comp); comp.gameObject.m_Components.Remove(comp); }
			else if (comp == null) o.m_Destroyed = true;
		}
		static void Kill(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray()) Kill(c);
			foreach (Transform t in go.transform.m_Children.ToArray()) Kill(t.gameObject);
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}
		static void Kill(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !b.m_Destroyed)
			{
				if (b.m_Live) { b.m_Live = false; Call(b, "OnDisable"); }
				StopRoutines(b);
				if (b.m_Awoken) Call(b, "OnDestroy");
				s_Behaviours.Remove(b);
			}
			c.m_Destroyed = true;
		}

		// ---- scenes ----
		/// Loads a scene as Unity does: build makes every object first, then each new root gets Awake/OnEnable.
		public static void BuildScene(Action build)
		{
			HashSet<GameObject> before = new HashSet<GameObject>(s_Objects);
			s_Deferring++;
			try { build(); }
			finally { s_Deferring--; }
			if (s_Deferring == 0)
				foreach (GameObject go in s_Objects.ToArray()) if (!before.Contains(go) && go.transform.m_Parent == null) Sync(go);
		}
		internal static AsyncOperation LoadLevel(int index)
		{
			AsyncOperation op = new AsyncOperation();
			s_Loads.Add(new KeyValuePair<int, AsyncOperation>(index, op));
			return op;
		}
		static void RunLoads()
		{
			foreach (KeyValuePair<int, AsyncOperation> l in s_Loads.ToArray())
			{
				s_Loads.Remove(l);
				foreach (GameObject go in s_Objects.ToArray())
					if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroy) DestroyNow(go);
				bool ok = false;
				BuildScene(() => ok = SceneLoader != null && SceneLoader(l.Key));
				if (!ok) Debug.LogError("Level '" + l.Key + "' couldn't be loaded.");
				l.Value.isDone = true;
			}
		}

		// ---- messages ----
		static MethodInfo FindMethod(Type type, string name, int argc)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + argc;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type k = type; k != null && found == null; k = k.BaseType)
			{
				foreach (MethodInfo m in k.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && !m.ContainsGenericParameters)
					{
						int n = m.GetParameters().Length;
						if (n == argc) { found = m; break; }
						if (argc == 1 && n == 0 && found == null) found = m;
					}
			}
			return s_Methods[key] = found;
		}
		static bool TryCall(object target, string name, object[] args, out object result)
		{
			result = null;
			MethodInfo m = FindMethod(target.GetType(), name, args.Length);
			if (m == null) return false;
			try { result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null); }
			catch (Exception e) { Debug.LogException(e); }
			return true;
		}
		internal static object Call(object target, string name, params object[] args) { object r; TryCall(target, name, args, out r); return r; }
		internal static int Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return 0;
			int n = 0;
			object r;
			object[] args = value == null ? new object[0] : new[] { value };
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed && TryCall(c, name, args, out r)) n++;
			return n;
		}

		// ---- coroutines ----
		internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator e)
		{
			if (!b.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!", b);
				return null;
			}
			Coroutine c = new Coroutine { Owner = b, Routine = e };
			s_Routines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			bool moved;
			try { moved = c.Routine.MoveNext(); }
			catch (Exception ex) { Debug.LogException(ex); c.Done = true; return; }
			if (c.Done) return;
			if (!moved) { c.Done = true; return; }
			object y = c.Routine.Current;
			c.EndOfFrame = y is WaitForEndOfFrame;
			c.MinFrame = c.EndOfFrame ? Time.frameCount : Time.frameCount + 1;
			c.WaitOp = y as AsyncOperation;
			WaitForSeconds w = y as WaitForSeconds;
			c.ResumeAt = w != null ? s_Time + w.Seconds : 0;
		}
		static void RunRoutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Routines.ToArray())
			{
				if (c.Done || c.EndOfFrame != endOfFrame) continue;
				if (c.Owner.m_Destroyed || !c.Owner.gameObject.activeInHierarchy) { c.Done = true; continue; }
				if (Time.frameCount < c.MinFrame || c.ResumeAt > s_Time + Eps) continue;
				if (c.WaitOp != null && !c.WaitOp.isDone) continue;
				Step(c);
			}
			s_Routines.RemoveAll(c => c.Done);
		}
		internal static void StopRoutines(MonoBehaviour b)
		{
			foreach (Coroutine c in s_Routines) if (ReferenceEquals(c.Owner, b)) c.Done = true;
		}
		// ---- Instantiate ----
		internal static Object Clone(Object original)
		{
			GameObject src = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(src, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component) foreach (FieldInfo f in SerializedFields(kv.Key.GetType())) f.SetValue(kv.Value, CopyValue(f.GetValue(kv.Key), map));
			Sync(root);
			return root;
		}
		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.layer = src.layer;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.m_Components)
				if (!(c is Transform) && !c.m_Destroyed) map[c] = Attach(go, c.GetType());
			foreach (Transform t in src.transform.m_Children)
			{
				Transform ct = CopyTree(t.gameObject, map).transform;
				ct.m_Parent = go.transform;
				go.transform.m_Children.Add(ct);
			}
			return go;
		}
		static bool Copyable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
			// Any value type counts as copyable here, so Instantiate copies custom struct fields
			// even without [Serializable]; Unity neither serializes nor copies such fields.
			return typeof(Object).IsAssignableFrom(t) || t.IsValueType || t == typeof(string) || t.IsDefined(typeof(SerializableAttribute), false);
		}
		public static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> list;
			if (s_Fields.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (Type k = type; k != null && k != typeof(object); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Copyable(f.FieldType))
						list.Add(f);
			return s_Fields[type] = list;
		}
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			Object o = v as Object;
			Object mapped;
			if (o != null) return map.TryGetValue(o, out mapped) ? mapped : v;
			if (v is Array)
			{
				Array a = (Array)v, copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (!(v is IList))
			{
				// a serializable class: a copy of its serialized fields
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
				foreach (FieldInfo f in SerializedFields(v.GetType())) f.SetValue(copy, CopyValue(f.GetValue(v), map));
				return copy;
			}
			IList list = (IList)Activator.CreateInstance(v.GetType());
			foreach (object e in (IList)v) list.Add(CopyValue(e, map));
			return list;
		}
	}
}
