/*
 * Analytics event for a finished quest. It passes the reward amount, the quest's runtime class
 * name, and an optional extra level that may be null.
 */
using UnityEngine;

namespace WIEvent.Game.Quest 
{
	public class Completed : ACEGAEvent
	{
		public Completed (global::Quest quest, string extraParam = null)  : base()
		{
			SetHierarchy(quest.RewardAmount, quest.GetType().Name, extraParam);
		}
	}
}
