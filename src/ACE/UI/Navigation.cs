namespace ACE.Navigation
{
	public enum NavigationDirection
	{
		Forward,
		Backward
	}

	public static class BundleKeys
	{
		/// <summary>
		/// A transition whose bundle holds this key empties the navigation history.
		/// </summary>
		public const string ClearStack = "ClearStack";
	}
}
