/*
 * Singleton that owns the static CurrentUser and keeps it in sync. It saves and loads the user
 * through ACEStorage under the "CurrentUser" key and copies inventory balance changes into Coins.
 * When a new push token arrives, it registers the user with the server. After a successful
 * Facebook login, it links the account until the server confirms the link.
 */
using UnityEngine;

public class UserHandler : ACEMonoSingleton<UserHandler>, IStorable
{
	/// <summary>
	/// OnLoad passes this field by ref to ACEStorage, so loading can assign a different User object
	/// to it.
	/// </summary>
	public static User CurrentUser = new User();
    public static bool IsLoggedIn
	{
		get { return true; }
	}
	
	public static void LoginFacebook (System.Action<bool> onFinished)
	{
		Debug.LogWarning("Should login to FB here", Instance);
	}
	
	public static void LogoutFacebook ()
	{
		Debug.LogWarning("Should logout FB here", Instance);
	}
	
	protected override void OnAwake ()
	{
		base.OnAwake ();
		// Registering here ties the user to every ACEStorage save and load that follows.
		ACEStorage.RegisterSavingListener(OnSave);
		ACEStorage.RegisterLoadedListener(OnLoad);
		
		WIInventory.OnInventoryBalanceChange += OnBalanceChanged;
		ACEMonoSingleton<WIFacebookHandler>.Instance.OnFacebookLoginSucceed += OnFacebookLoginSucceed;
		Pushwoosh.Instance.OnRegisteredForPushNotifications += OnRegisteredForPushNotifications;
	}

	void OnRegisteredForPushNotifications (string token)
	{
		// The server is called only when the token is new or different. The token and ID are
		// stored only on success, so a failed call is retried the next time the same token is
		// reported.
		if (CurrentUser.PushToken == null || CurrentUser.PushToken != token)
		{
			Server.createUser((success, id) =>
			{
				if (success)
				{
					CurrentUser.PushToken = token;
					CurrentUser.ID = id;
				}
			});
		}
	}

	void OnBalanceChanged (int value, int added, string addon)
	{
		// value is the new total balance; the added amount and addon are not used.
		CurrentUser.Coins = value;
	}

	void OnFacebookLoginSucceed ()
	{
		if (!CurrentUser.HasConnectedAccount)
		{
			// Skipped once the account is marked connected.
			Server.connectAccount(User.LoginType.Facebook, FB.UserId, (success) => CurrentUser.HasConnectedAccount = success);
		}
	}

	public void OnSave (string filename)
	{
		ACEStorage.SetValue<User>(CurrentUser, "CurrentUser", this);
	}
	
	public void OnLoad (string filename)
	{
		ACEStorage.GetAndSetValue<User>("CurrentUser", this, ref CurrentUser);
	}
}
