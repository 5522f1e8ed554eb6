using UnityEngine;

/// <summary>
/// The callbacks a screen's components get when the navigation controller shows or hides it.
/// </summary>
public interface IACEScreen
{
	void OnScreenWillAppear(ACETransitionParameter transitionParam);
	void OnScreenDidAppear(ACETransitionParameter transitionParam);
	void OnScreenWillDisappear(ACETransitionParameter transitionParam);
	void OnScreenDidDisappear(ACETransitionParameter transitionParam);
}

/// <summary>
/// What a transition carries to the screens: its bundle.
/// </summary>
public class ACETransitionParameter
{
	public ACEBundle Bundle { get; private set; }

	public ACETransitionParameter(ACEBundle bundle)
	{
		Bundle = bundle;
	}

	/// <summary>
	/// The bundle value stored under the type's name, or default when there is none.
	/// </summary>
	public T Get<T>()
	{
		return Bundle.ContainsKey(typeof(T).Name) ? Bundle.get<T>(typeof(T).Name) : default(T);
	}

	public T GetFromBundle<T>(string key)
	{
		return Bundle.get<T>(key);
	}
}

/// <summary>
/// Marks a GameObject as a screen. The first screen enabled is the current one until a transition.
/// </summary>
public class ACEUIScreen : ACEMonoBehaviour
{
	public static ACEUIScreen CurrentScreen { get; internal set; }

	/// <summary>
	/// The screen the given object is part of, or null.
	/// </summary>
	public static ACEUIScreen GetScreenFor(GameObject go)
	{
		return NGUITools.FindInParents<ACEUIScreen>(go);
	}

	void OnEnable()
	{
		if (!CurrentScreen)
		{
			CurrentScreen = this;
		}
	}

	internal void SendWillAppear(ACETransitionParameter p) { foreach (var s in GetComponentsInChildren<IACEScreen>(true)) s.OnScreenWillAppear(p); }
	internal void SendDidAppear(ACETransitionParameter p) { foreach (var s in GetComponentsInChildren<IACEScreen>(true)) s.OnScreenDidAppear(p); }
	internal void SendWillDisappear(ACETransitionParameter p) { foreach (var s in GetComponentsInChildren<IACEScreen>(true)) s.OnScreenWillDisappear(p); }
	internal void SendDidDisappear(ACETransitionParameter p) { foreach (var s in GetComponentsInChildren<IACEScreen>(true)) s.OnScreenDidDisappear(p); }
}
