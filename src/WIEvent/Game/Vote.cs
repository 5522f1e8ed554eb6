/*
 * Analytics event for a vote on a question. It passes no number, then "Total" or the vote
 * direction, then the mode name.
 */
using UnityEngine;
using WIEvent.Game;

namespace WIEvent.Game 
{
	public class Vote : ACEGAEvent
	{
		public Vote (Question question, BuyableMode mode)  : base()
		{
			SetHierarchy(null, "Total", mode.Name);
		}
		
		public Vote (Question question, BuyableMode mode, QuestionAnswerAndVote.VoteType vote)  : base()
		{
			// UpVote maps to "Up", DownVote to "Down", and any other value to "None".
			SetHierarchy(null, (vote == QuestionAnswerAndVote.VoteType.UpVote ? "Up" : 
								(vote == QuestionAnswerAndVote.VoteType.DownVote ? "Down" : "None") ), mode.Name);
		}
	}
}
