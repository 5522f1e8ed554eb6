/*
 * Analytics event for connecting a social network, passing the reward amount and then the network.
 */
using UnityEngine;
using WIEvent.Social;

namespace WIEvent.Social 
{
	public class Connect : ACEGAEvent
	{
		public Connect (Network type, int rewardAmount)  : base()
		{
			SetHierarchy(rewardAmount, type);
		}
	}
}
