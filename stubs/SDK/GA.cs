// Stand-in for the GameAnalytics Unity SDK (GA, GA.API.Design): every design event is printed as one line "[GA] <event> [value]".
using System.Globalization;
using UnityEngine;

public class GA : MonoBehaviour
{
	public static GA_API API = new GA_API();

	public class GA_API
	{
		public GA_Design Design = new GA_Design();
	}
}

public class GA_Design
{
	public void NewEvent(string eventName)
	{
		SdkSession.Print("[GA] " + eventName);
	}

	public void NewEvent(string eventName, float eventValue)
	{
		SdkSession.Print("[GA] " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
	}
}
