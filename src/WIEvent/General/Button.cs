/*
 * Analytics event for a button press, passing no number and only the given name.
 */
using UnityEngine;
using WIEvent.General;

namespace WIEvent.General 
{
	public class Button : ACEGAEvent
	{
		public Button (string name)  : base()
		{
			SetHierarchy(null, name);
		}
	}
}
