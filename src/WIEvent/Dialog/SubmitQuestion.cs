/*
 * Analytics event for submitting a question. It passes the price and then either "Total", or "Yes"
 * or "No" for the answer. The last level is the submit case, so case 2 gives "case_2".
 */
using UnityEngine;
using WIEvent.Dialog;

namespace WIEvent.Dialog 
{
	public class SubmitQuestion : ACEGAEvent
	{
		public SubmitQuestion (int submitCase, int price)  : base()
		{
			SetHierarchy(price, "Total", "case_" + submitCase);
		}
		
		public SubmitQuestion (bool answer, int submitCase, int price)  : base()
		{
			SetHierarchy(price, answer ? "Yes" : "No", "case_" + submitCase);
		}
	}
}
