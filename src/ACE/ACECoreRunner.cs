using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The framework's hidden object: runs ACETools' delayed actions in game time and saves ACEStorage
/// when the app pauses or quits. A new one (made on first use after the old one was destroyed)
/// starts a new session.
/// </summary>
internal class ACECoreRunner : MonoBehaviour
{
	private static ACECoreRunner s_Runner;
	private readonly List<KeyValuePair<float, Action>> m_Delayed = new List<KeyValuePair<float, Action>>();

	public static ACECoreRunner Runner
	{
		get
		{
			if (s_Runner == null)
			{
				GameObject go = new GameObject("_ACECore");
				DontDestroyOnLoad(go);
				s_Runner = go.AddComponent<ACECoreRunner>();
			}
			return s_Runner;
		}
	}

	public void RunAfterDelay(Action action, float delay)
	{
		m_Delayed.Add(new KeyValuePair<float, Action>(Time.time + delay, action));
	}

	private void Update()
	{
		for (int i = 0; i < m_Delayed.Count; i++)
		{
			if (m_Delayed[i].Key > Time.time) continue;
			Action action = m_Delayed[i].Value;
			m_Delayed.RemoveAt(i--);
			action();
		}
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused) ACEStorage.SaveAll();
	}

	private void OnApplicationQuit()
	{
		ACEStorage.SaveAll();
	}
}
