// Stand-in for the AdColony Unity SDK: Configure loads a video for each zone on the next frame once online and raises
// OnAdAvailabilityChange; ShowVideoAd plays a ready zone's video through and raises OnVideoFinished(true). A shown zone
// loads its next video the same way.
using System.Collections.Generic;
using UnityEngine;

public class AdColony : MonoBehaviour
{
	public delegate void AdAvailabilityChangeDelegate(bool available, string zone_id);
	public delegate void VideoFinishedDelegate(bool ad_was_shown);

	public static AdAvailabilityChangeDelegate OnAdAvailabilityChange;
	public static VideoFinishedDelegate OnVideoFinished;

	static string[] s_Zones = new string[0];
	static HashSet<string> s_Ready = new HashSet<string>();

	public static void Configure(string app_version, string app_id, params string[] zone_ids)
	{
		s_Zones = zone_ids;
		SdkSession.NextFrameOnline(Load);
	}

	static void Load()
	{
		foreach (string zone in s_Zones)
		{
			if (s_Ready.Add(zone) && OnAdAvailabilityChange != null) OnAdAvailabilityChange(true, zone);
		}
	}

	public static bool IsVideoAvailable(string zone_id = null)
	{
		return s_Ready.Contains(zone_id ?? (s_Zones.Length > 0 ? s_Zones[0] : ""));
	}

	public static bool ShowVideoAd()
	{
		if (!IsVideoAvailable()) return false;
		s_Ready.Remove(s_Zones[0]);
		SdkSession.NextFrameOnline(Load);
		SdkSession.Print("[AdColony] video watched");
		if (OnVideoFinished != null) OnVideoFinished(true);
		return true;
	}

	internal static void Reset()
	{
		s_Zones = new string[0];
		s_Ready.Clear();
		OnAdAvailabilityChange = null;
		OnVideoFinished = null;
	}
}
