using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>Base of the engine tests: a reset engine, a temp save folder, a new user, the printed lines, scene helpers.</summary>
public abstract class SceneTest : IDisposable
{
	protected const string Classic = "se.ace.whatif.mode_classic", Crazy = "se.ace.whatif.mode_crazy", Superhero = "se.ace.whatif.mode_superhero";
	protected readonly List<string> m_Output = new List<string>();
	protected readonly string m_Dir = Path.Combine(Path.GetTempPath(), "whatif-" + Guid.NewGuid().ToString("N"));

	protected SceneTest()
	{
		EngineHost.Reset();
		Directory.CreateDirectory(m_Dir);
		Application.persistentDataPath = m_Dir;
		UserHandler.CurrentUser = new User();
		EngineHost.Output += m_Output.Add;
	}

	public virtual void Dispose()
	{
		EngineHost.Output -= m_Output.Add;
		EngineHost.Reset();
		Directory.Delete(m_Dir, true);
	}

	protected static T Field<T>(object target, string name) { return (T)Program.FindField(target.GetType(), name).GetValue(target); }
	protected static void SetField(object target, string name, object value) { Program.FindField(target.GetType(), name).SetValue(target, value); }
	protected static string Text(object target, string name) { return Field<UILabel>(target, name).text; }
	protected static MainScreen Main { get { return Object.FindObjectOfType<MainScreen>(); } }
	protected static BuyableMode Mode(string id) { return LocalDB.Instance.Modes.Find((mode) => mode.Id == id); }

	/// <summary>Frames of 0.1 s for the given time, then until the Loom's work is done.</summary>
	protected static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += 0.1f) EngineHost.Frame(0.1f);
		for (int i = 0; i < 100 && !Frankfort.Threading.Loom.IsIdle; i++) EngineHost.Frame(0.1f);
	}

	/// <summary>Builds the start scene and runs it until the first question shows.</summary>
	protected static void Start() { SceneBuilder.BuildScene0(); Run(4f); }

	/// <summary>Quits as the OS does and starts a fresh engine with a new user.</summary>
	protected static void Restart() { EngineHost.Pause(true); EngineHost.Quit(); EngineHost.Reset(); UserHandler.CurrentUser = new User(); }
}
