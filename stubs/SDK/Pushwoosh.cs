// Stand-in for the Pushwoosh Unity plugin: registers for push notifications with a token made from the device id as soon as
// the network is reachable, and prints the local notifications it schedules and clears.
using UnityEngine;

public class Pushwoosh : MonoBehaviour
{
	public delegate void RegistrationSuccessHandler(string token);

	public event RegistrationSuccessHandler OnRegisteredForPushNotifications;

	static Pushwoosh s_Instance;

	/// <summary>The scene's Pushwoosh (made on a new object when there is none).</summary>
	public static Pushwoosh Instance
	{
		get
		{
			if (s_Instance == null) s_Instance = FindObjectOfType<Pushwoosh>();
			if (s_Instance == null) s_Instance = new GameObject("Pushwoosh").AddComponent<Pushwoosh>();
			return s_Instance;
		}
	}

	public string PushToken { get; private set; }

	void Awake() { s_Instance = this; }

	void Update()
	{
		if (PushToken != null || !SdkSession.Online) return;
		PushToken = "pw-" + SystemInfo.deviceUniqueIdentifier;
		SdkSession.Print("[Pushwoosh] registered for push notifications: " + PushToken);
		if (OnRegisteredForPushNotifications != null) OnRegisteredForPushNotifications(PushToken);
	}

	public void ScheduleLocalNotification(string message, int seconds)
	{
		SdkSession.Print("[Pushwoosh] local notification in " + seconds + " s: " + message);
	}

	public void ClearLocalNotifications()
	{
		SdkSession.Print("[Pushwoosh] local notifications cleared");
	}
}
