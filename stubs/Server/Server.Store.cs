// Stands in for the game server's store endpoints: the catalogue version and the whole catalogue
// (modes, colours, misc settings) from the seed file seed-store.json, fresh for every call.
// They answer on the next frame, as a web request's answer comes after the loaded scene's objects
// have had Start. Every call fails while the network is off.
using System;

public static partial class Server
{
	public static void getStoreVersion(Action<bool, int> onFinished)
	{
		SdkSession.NextFrame(() =>
		{
			if (IsOffline)
			{
				onFinished(false, 0);
				return;
			}
			onFinished(true, LoadSeed<ServerDataContainer>("seed-store.json").StoreVersion);
		});
	}

	/// <summary>The seed holds English texts only, so every language gets them.</summary>
	public static void getAllData(string languageCode, Action<bool, ServerDataContainer> onFinished)
	{
		SdkSession.NextFrame(() =>
		{
			if (IsOffline)
			{
				onFinished(false, null);
				return;
			}
			onFinished(true, LoadSeed<ServerDataContainer>("seed-store.json"));
		});
	}
}
