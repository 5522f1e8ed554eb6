namespace WIEvent.Social
{
	/// <summary>Social networks the game shares to, connects and invites through.</summary>
	public enum Network
	{
		Facebook
	}
}
