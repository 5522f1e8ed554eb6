using UnityEngine;

public static class ACEGAWrapper
{
	/// <summary>
	/// Posts an ACEGAEvent
	/// </summary>
	public static void PostEvent(ACEGAEvent gaEvent)
	{
		// Verify that the event is not empty
		if (!gaEvent.IsValid)
		{
			Debug.LogError(string.Format("Event '{0}' has an invalid event_id!", gaEvent.GetType().Name));
			return;
		}

		// Post the event
		if (gaEvent.Value.HasValue)
		{
			// The Value overload is only used when a value was given; otherwise the event is sent
			// without one.
			GA.API.Design.NewEvent(gaEvent.Hierarchy, gaEvent.Value.Value);
		}
		else
		{
			GA.API.Design.NewEvent(gaEvent.Hierarchy);
		}
	}
}
