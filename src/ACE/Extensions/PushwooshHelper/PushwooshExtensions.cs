/*
 * Adds extension methods that schedule and clear local notifications through the Pushwoosh
 * singleton, turning an absolute fire time into a delay in seconds.
 */
using System;
using UnityEngine;

namespace ACE.Extensions.PushwooshHelper {
	public static class PushwooshExtensions {

		public static void DoScheduleLocalNotification(this Pushwoosh parent, string message, DateTime fireDate) {
			// A fireDate seven days ahead gives 604800 seconds; fractions are truncated toward
			// zero.
			int fireIn = (int)(fireDate - DateTime.Now).TotalSeconds;
			Pushwoosh.Instance.ScheduleLocalNotification(message, fireIn);
		}

		public static void DoClearLocalNotifications(this Pushwoosh parent) {
			Pushwoosh.Instance.ClearLocalNotifications();
		}
	}
}
