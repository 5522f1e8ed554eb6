using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static class ACETools
{
	/// <summary>Runs action once delay seconds of game time have passed.</summary>
	public static void RunAfterDelay(Action action, float delay)
	{
		ACECoreRunner.Runner.RunAfterDelay(action, delay);
	}

	/// <summary>Destroys obj; a component goes with its whole object.</summary>
	public static void Destroy(Object obj, bool immediate)
	{
		Component component = obj as Component;
		if (component != null) obj = component.gameObject;
		if (immediate) Object.DestroyImmediate(obj);
		else Object.Destroy(obj);
	}

	/// <summary>Hands onDone a screenshot (the renderer is not rebuilt: a blank screen-sized texture).</summary>
	public static void PrintScreen(Action<Texture2D> onDone)
	{
		onDone(new Texture2D(Screen.width, Screen.height));
	}
}
