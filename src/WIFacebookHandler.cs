using System;
using UnityEngine;

/// <summary>Facebook login, sharing and invites over the FB SDK.</summary>
public class WIFacebookHandler : ACEMonoSingleton<WIFacebookHandler>
{
	public event Action OnFacebookLoginSucceed = () => { };

	public bool IsLoggedIn { get { return FB.IsLoggedIn; } }

	/// <summary>Logs in if needed, then tells whether the player is logged in.</summary>
	public void PerformFBRequiredAction(Action<bool> onFinished)
	{
		if (IsLoggedIn) {
			onFinished(true);
			return;
		}
		FB.Login((success) => {
			if (success) OnFacebookLoginSucceed();
			onFinished(success);
		});
	}

	/// <summary>Reports how many friends were invited (0 when not logged in).</summary>
	public void InviteFriends(Action<int> onInvited)
	{
		PerformFBRequiredAction((success) => {
			if (success) FB.AppRequest(ACELocalizationManager.GetString("facebook.invite.message"), onInvited);
			else onInvited(0);
		});
	}

	public void UploadPhoto(Texture2D picture, string message, Action<bool> onDone)
	{
		PerformFBRequiredAction((success) => {
			if (success) FB.UploadPhoto(picture, message, onDone);
			else onDone(false);
		});
	}
}
