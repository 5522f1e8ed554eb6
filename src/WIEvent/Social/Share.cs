/*
 * Analytics event for sharing. It passes the reward amount, then "Total" or the answer as "Yes" or
 * "No", then the network.
 */
using UnityEngine;
using WIEvent.Social;

namespace WIEvent.Social 
{
	public class Share : ACEGAEvent
	{
		public Share (Network type, int rewardAmount)  : base()
		{
			SetHierarchy(rewardAmount, "Total", type);
		}
		
		public Share (Network type, bool answer, int rewardAmount)  : base()
		{
			SetHierarchy(rewardAmount, answer ? "Yes" : "No", type);
		}
	}
}
