using UnityEngine;

/// <summary>A component with one instance: the scene's own, or a new object made on first use.</summary>
public class ACEMonoSingleton<T> : ACEMonoBehaviour where T : ACEMonoSingleton<T>
{
	private static T s_Instance;

	public static T Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType<T>();
				if (s_Instance == null)
					new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return s_Instance;
		}
	}

	protected override void Awake()
	{
		// The instance is known before OnAwake runs, so OnAwake may use Instance.
		if (s_Instance == null) s_Instance = (T)this;
		base.Awake();
	}
}
