/*
 * Analytics event for inviting friends, passing the number of friends and then the network.
 */
using UnityEngine;
using WIEvent.Social;

namespace WIEvent.Social 
{
	public class Invite : ACEGAEvent
	{
		public Invite (Network type, int friendsCount)  : base()
		{
			SetHierarchy(friendsCount, type);
		}
	}
}
