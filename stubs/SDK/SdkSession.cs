// Not an SDK: plumbing shared by the SDK stand-ins in this folder (printing, next-frame callbacks, a fresh SDK, Soomla, UICamera
// and server state on EngineHost.Reset, i.e. a new app session).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

internal static class SdkSession
{
	static Queue<Action> s_NextFrame = new Queue<Action>();

#pragma warning disable CA2255 // subscribing once per process is the point
	[ModuleInitializer]
	internal static void Hook()
	{
		EngineHost.FrameStarted += OnFrameStarted;
		EngineHost.Resetting += OnReset;
	}

	public static bool Online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

	public static void Print(string line) { EngineHost.Print(line); }

	/// <summary>Runs the call at the start of the next frame, as an SDK answering asynchronously would.</summary>
	public static void NextFrame(Action call) { s_NextFrame.Enqueue(call); }

	/// <summary>Runs the call at the start of the next frame with network, as an SDK loading an ad tries until it can.</summary>
	public static void NextFrameOnline(Action call) { NextFrame(() => { if (Online) call(); else NextFrameOnline(call); }); }

	static void OnFrameStarted()
	{
		for (int n = s_NextFrame.Count; n > 0; n--) s_NextFrame.Dequeue()();
		Frankfort.Threading.Loom.OnFrameStarted();
	}

	static void OnReset()
	{
		s_NextFrame.Clear();
		Frankfort.Threading.Loom.Reset();
		Prime31.Chartboost.Reset();
		AdColony.Reset();
		Vungle.Reset();
		Supersonic.Reset();
		AppGradeServices.Reset();
		FB.Reset();
		UICamera.Reset();
		Soomla.Store.StoreEvents.Reset();
		Server.Reset();
	}
}
