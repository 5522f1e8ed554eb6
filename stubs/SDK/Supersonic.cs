// Stand-in for the Supersonic (IronSource) Unity SDK: Supersonic.Agent, SupersonicIAgent, SupersonicConfig, SupersonicEvents.
// initOfferwall succeeds on the next frame (when online); showOfferwall lets the user complete an offer, credited at once.
using System;
using System.Collections.Generic;
using UnityEngine;

public interface SupersonicIAgent
{
	void start();
	void initOfferwall(string appKey, string userId);
	void showOfferwall();
}

public class Supersonic
{
	const int OfferCredits = 10;
	static bool s_OfferwallReady;

	public static SupersonicIAgent Agent { get; } = new LocalAgent();

	class LocalAgent : SupersonicIAgent
	{
		public void start() { }

		public void initOfferwall(string appKey, string userId)
		{
			SdkSession.NextFrame(() =>
			{
				if (!SdkSession.Online) return;
				s_OfferwallReady = true;
				SupersonicEvents.RaiseOfferwallInitSuccess();
			});
		}

		/// <summary>
		/// Shows no wall in this stub and credits a fixed 10 credits at once, while the real
		/// offerwall opens a view and credits only the offers a user completes.
		/// </summary>
		public void showOfferwall()
		{
			if (!s_OfferwallReady) return;
			SdkSession.Print("[Supersonic] offer completed: " + OfferCredits + " credits");
			SupersonicEvents.RaiseOfferwallAdCredited(new Dictionary<string, object> { { "credits", OfferCredits.ToString() } });
		}
	}

	internal static void Reset()
	{
		s_OfferwallReady = false;
		SupersonicEvents.Reset();
	}
}

public class SupersonicConfig
{
	public static readonly SupersonicConfig Instance = new SupersonicConfig();

	/// <summary>
	/// Ignores its argument in this stub.
	/// </summary>
	public void setClientSideCallbacks(bool status) { }
}

public class SupersonicEvents : MonoBehaviour
{
	public static event Action onOfferwallInitSuccessEvent;
	public static event Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;

	internal static void RaiseOfferwallInitSuccess()
	{
		if (onOfferwallInitSuccessEvent != null) onOfferwallInitSuccessEvent();
	}

	internal static void RaiseOfferwallAdCredited(Dictionary<string, object> info)
	{
		if (onOfferwallAdCreditedEvent != null) onOfferwallAdCreditedEvent(info);
	}

	internal static void Reset()
	{
		onOfferwallInitSuccessEvent = null;
		onOfferwallAdCreditedEvent = null;
	}
}
