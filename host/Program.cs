// The start: does the Unity player's part. Builds scene 0 (which loads scene 1), runs frames at a fixed step and takes the
// player's taps as typed commands from standard input (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	const float Step = 0.05f;
	const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	/// The event messages NGUI sends to the touched object (private methods too, as Unity's SendMessage does).
	static readonly string[] NguiEvents = { "OnHover", "OnPress", "OnSelect", "OnClick", "OnDoubleClick", "OnDrag", "OnDrop", "OnKey", "OnScroll", "OnTooltip", "OnSubmit" };
	/// How many words each command is (`type` takes its text besides).
	static readonly Dictionary<string, int> s_Words = new Dictionary<string, int> { { "tap", 2 }, { "drag", 4 }, { "wait", 2 }, { "show", 1 }, { "network", 2 }, { "pause", 1 }, { "resume", 1 }, { "quit", 1 } };

	public static void Main(string[] args)
	{
		Application.persistentDataPath = Environment.GetEnvironmentVariable("WHATIF_DATA") ?? Application.persistentDataPath;
		Directory.CreateDirectory(Application.persistentDataPath);
		EngineHost.Reset();
		SceneBuilder.BuildScene0();
		bool started = false;
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			// leading `network` lines set the device's network before the game starts
			if (!started && !line.StartsWith("network")) { Run(0.5f); started = true; }
			EngineHost.Print("> " + line);
			if (line == "quit") break;
			Execute(line);
			if (started) Run(0.5f);
		}
		if (!started) Run(0.5f);
		EngineHost.Pause(true);
		EngineHost.Quit();
	}

	/// Runs frames for the given game time, then until background work (Loom) is done.
	public static void Run(float seconds)
	{
		for (int i = 0; i < Math.Ceiling(seconds / Step - 1e-4); i++) EngineHost.Frame(Step);
		for (int i = 0; i < 200 && !Frankfort.Threading.Loom.IsIdle; i++) EngineHost.Frame(Step);
	}

	public static void Execute(string line)
	{
		string[] p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string arg = p.Length > 1 ? p[1] : "";
		int words;
		if (s_Words.TryGetValue(p[0], out words) && p.Length != words)
		{
			Say(p[0] + " takes " + (words - 1) + " word(s) after it: " + line);
			return;
		}
		try
		{
			switch (p[0])
			{
				case "tap": Tap(arg); break;
				case "drag": Drag(arg, p.Skip(2).ToArray()); break;
				case "type": TypeText(arg, string.Join(" ", p.Skip(2))); break;
				case "wait": Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
				case "show": Show(); break;
				case "network":
					Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
					break;
				case "pause": EngineHost.Pause(true); break;
				case "resume": EngineHost.Pause(false); break;
				default: Say("unknown command: " + p[0] + " (tap, drag, type, wait, show, network, pause, resume, quit)"); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is OverflowException) { Say("bad number in: " + line); }
	}

	static void Say(string text) { EngineHost.Print("[Host] " + text); }

	/// `tap <Target>[#n].<Event>`: NGUI's event message (OnClick, ...) to the components of the touched object, the n-th active
	/// match (from 1), which needs a collider; a button runs what its onClick is wired to. The press also goes to
	/// UICamera.genericEventHandler. The visible web view is a native view over the game: its Close is tappable.
	static void Tap(string spec)
	{
		string method;
		// any other method is matched only to be refused
		List<Component> targets = Target(spec, out method, (c, name) => FindMethod(c.GetType(), name) != null || !NguiEvents.Contains(name));
		if (targets == null) return;
		WebViewObject view = targets[0] as WebViewObject;
		if (view != null && view.Visible && method == "Close") view.Close();
		else if (!NguiEvents.Contains(method)) Say("refused " + spec + ": " + method + " is not an NGUI event");
		else if (targets[0].GetComponent<Collider>() == null) Say("refused " + spec + ": nothing to touch there (no collider)");
		else if (!Refused(targets[0], spec))
		{
			Generic("OnPress", true);
			Generic("OnPress", false);
			targets[0].gameObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// `drag <Target>[#n] <dx> <dy>`: NGUI's drag on the target: its scroll view moves by the amount, and the press and the
	/// drag go to UICamera.genericEventHandler.
	static void Drag(string spec, string[] args)
	{
		string member;
		Vector2 delta = new Vector2(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture));
		List<Component> targets = Target(spec, out member, (c, name) => true);
		if (targets == null || Refused(targets[0], spec)) return;
		UIDragScrollView drag = targets[0].GetComponent<UIDragScrollView>();
		UIScrollView view = drag != null && drag.scrollView != null ? drag.scrollView : NGUITools.FindInParents<UIScrollView>(targets[0].gameObject);
		if (view == null) { Say(spec + " is in no scroll view"); return; }
		Generic("OnPress", true);
		view.MoveRelative(delta);
		Generic("OnDrag", delta);
		Generic("OnPress", false);
	}

	/// NGUI hands a copy of every press and drag to UICamera.genericEventHandler (ACEApp).
	static void Generic(string message, object value)
	{
		if (UICamera.genericEventHandler != null) UICamera.genericEventHandler.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
	}

	/// `type <Target>[#n].<field> <text>`: types into the UIInput held by that field.
	static void TypeText(string spec, string text)
	{
		string field;
		List<Component> targets = Target(spec, out field, (c, name) => FindField(c.GetType(), name) != null);
		if (targets == null || Refused(targets[0], spec)) return;
		Component target = targets[0];
		UIInput input = FindField(target.GetType(), field).GetValue(target) as UIInput;
		if (input == null) Say(spec + " is not a UIInput");
		else input.value = text;
	}

	/// Prints every visible label with its object path.
	static void Show()
	{
		foreach (UILabel label in Object.FindObjectsOfType<UILabel>())
			if (label.isVisible && label.text.Length > 0) EngineHost.Print("  " + PathOf(label.transform) + ": " + label.text.Replace("\n", "\\n"));
	}

	static List<Component> Target(string spec, out string member, Func<Component, string, bool> has)
	{
		int dot = spec.LastIndexOf('.');
		string m = member = dot < 0 ? "" : spec.Substring(dot + 1);
		string name = dot < 0 ? spec : spec.Substring(0, dot);
		int n = 1, hash = name.LastIndexOf('#');
		if (hash >= 0) { n = int.Parse(name.Substring(hash + 1), CultureInfo.InvariantCulture); name = name.Substring(0, hash); }
		Type type = typeof(MainScreen).Assembly.GetTypes().FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));
		List<List<Component>> found = new List<List<Component>>();
		if (type != null) found.AddRange(Object.FindObjectsOfType(type).Cast<Component>().Where(c => has(c, m)).Select(c => new List<Component> { c }));
		else
			foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
			{
				string path = PathOf(go.transform);
				List<Component> all = go.GetComponents<Component>().Where(c => has(c, m)).ToList();
				if ((path == name || path.EndsWith("/" + name)) && all.Count > 0) found.Add(all);
			}
		if (found.Count >= n && n > 0) return found[n - 1];
		Say("no active " + name + (n > 1 ? " #" + n : "") + (member.Length > 0 ? " with " + member : "") + " (" + found.Count + " found)");
		return null;
	}

	/// NGUI delivers a tap only to objects under a UI root whose UICamera is on, and while dialogs are shown only to the topmost
	/// one (its full-screen collider takes the rest).
	static bool Refused(Component target, string spec)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(target.gameObject);
		Camera cam = root != null ? NGUITools.FindCameraForLayer(root.gameObject.layer) : null;
		UICamera ui = cam != null ? cam.GetComponent<UICamera>() : null;
		ACEUIDialog top = ShownOrder.Top;
		string why = null;
		if (root == null) why = "not under a UI root";
		else if (ui == null || !ui.enabled) why = "the UICamera of " + root.name + " is disabled";
		else if (top != null && NGUITools.FindInParents<ACEUIDialog>(target.gameObject) != top) why = "behind the shown " + top.name;
		if (why == null) return false;
		Say("refused " + spec + ": " + why);
		return true;
	}

	static MethodInfo FindMethod(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(Members))
				if (m.Name == name && !m.ContainsGenericParameters && m.GetParameters().All(p => p.IsOptional)) return m;
		return null;
	}

	public static FieldInfo FindField(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, Members);
			if (f != null) return f;
		}
		return null;
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}

/// Not the game's: the host puts it on each dialog to know the order they were shown in (the panel depth of the later shown
/// dialog puts it on top).
public class ShownOrder : MonoBehaviour
{
	static readonly List<ACEUIDialog> s_Shown = new List<ACEUIDialog>();

	/// The topmost shown dialog.
	public static ACEUIDialog Top { get { return s_Shown.LastOrDefault(d => d && d.IsShown); } }

	void OnEnable()
	{
		ACEUIDialog dialog = GetComponent<ACEUIDialog>();
		s_Shown.Remove(dialog);
		s_Shown.Add(dialog);
	}
}
