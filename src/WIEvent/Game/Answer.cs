/*
 * Analytics event for answering a question. It passes no number, then either "Total", or "Yes" or
 * "No", then the mode name; the question argument is not used.
 */
using UnityEngine;
using WIEvent.Game;

namespace WIEvent.Game 
{
	public class Answer : ACEGAEvent
	{
		public Answer (Question question, BuyableMode mode)  : base()
		{
			SetHierarchy(null, "Total", mode.Name);
		}
		
		public Answer (Question question, BuyableMode mode, bool answer)  : base()
		{
			SetHierarchy(null, answer ? "Yes" : "No", mode.Name);
		}
	}
}
