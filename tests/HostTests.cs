using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class HostTests : SceneTest
{
	[Fact]
	public void TapIsRefusedWhileTheMainCameraIsOffButTheRetryDialogStaysTappable()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		SceneBuilder.BuildScene0();
		Program.Run(0.5f);
		Program.Execute("tap MainScreen.OnYesClicked");
		Assert.Contains(m_Output, l => l.StartsWith("[Host] refused MainScreen.OnYesClicked"));
		Assert.NotNull(Object.FindObjectOfType<ConfirmationDialog>());
		Assert.NotEqual("you could fly", Text(Main, "m_GiftLabel"));
		Program.Execute("tap ConfirmationDialog.Dismiss 1");
		Program.Run(1f);
		Assert.NotNull(Object.FindObjectOfType<ConfirmationDialog>());

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Program.Execute("tap ConfirmationDialog.Dismiss 1");
		Assert.Contains("[Log] Questions ready!", m_Output);
		Program.Run(3f);
		Assert.Null(Object.FindObjectOfType<ConfirmationDialog>());
		Assert.Equal(Classic, GameSettings.Instance.GameMode.Id);
		Assert.Equal("you could fly", Text(Main, "m_GiftLabel"));
		m_Output.Clear();
		Program.Execute("tap MainScreen.OnYesClicked");
		Assert.Contains(m_Output, l => l.StartsWith("[GA] Game:Answer:Yes"));
	}
}
