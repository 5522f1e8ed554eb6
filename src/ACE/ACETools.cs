using System;
using System.Collections;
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

	/// <summary>Hands onDone a screenshot, taken at the end of the frame once everything is drawn.</summary>
	public static void PrintScreen(Action<Texture2D> onDone)
	{
		ACECoreRunner.Runner.StartCoroutine(CaptureScreen(onDone));
	}

	private static IEnumerator CaptureScreen(Action<Texture2D> onDone)
	{
		yield return new WaitForEndOfFrame();
		Texture2D texture = new Texture2D(Screen.width, Screen.height);
		texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		texture.Apply();
		onDone(texture);
	}
}
