// Stand-in for the Facebook Unity SDK (FB): logs in as a local user ("local-fb-user") while online; photo uploads and app
// requests (invites) succeed for a logged-in user while online and print what they did. A new session (EngineHost.Reset) starts logged out.
using System;
using UnityEngine;

public sealed class FB : MonoBehaviour
{
	public const string LocalUserId = "local-fb-user";
	/// <summary>The local user's friend count; an app request invites all of them.</summary>
	const int Friends = 3;

	public static bool IsLoggedIn { get; private set; }

	/// <summary>Empty while logged out, as in the SDK.</summary>
	public static string UserId { get { return IsLoggedIn ? LocalUserId : ""; } }

	public static void Login(Action<bool> onDone)
	{
		if (SdkSession.Online)
		{
			IsLoggedIn = true;
			SdkSession.Print("[FB] Login " + LocalUserId);
		}
		if (onDone != null) onDone(IsLoggedIn);
	}

	public static void UploadPhoto(Texture2D picture, string message, Action<bool> onDone)
	{
		bool ok = IsLoggedIn && SdkSession.Online && picture != null;
		if (ok) SdkSession.Print("[FB] UploadPhoto " + picture.width + "x" + picture.height + " " + message);
		if (onDone != null) onDone(ok);
	}

	/// <summary>Reports how many friends were invited (none when logged out or offline).</summary>
	public static void AppRequest(string message, Action<int> onDone)
	{
		int count = IsLoggedIn && SdkSession.Online ? Friends : 0;
		if (count > 0) SdkSession.Print("[FB] AppRequest to " + count + " friends: " + message);
		if (onDone != null) onDone(count);
	}

	internal static void Reset() { IsLoggedIn = false; }
}
