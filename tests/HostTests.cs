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

	[Fact]
	public void ATapReachesOnlyEventsAndPublicMethodsUnderAUIRoot()
	{
		Start();
		int balance = WIInventory.Balance;
		Program.Execute("tap DailyQuestionQuest.Run");
		Program.Execute("tap MainScreen.OnWillShowNextQuestion");
		Assert.Contains("[Host] refused DailyQuestionQuest.Run: not under a UI root", m_Output);
		Assert.Contains(m_Output, l => l.StartsWith("[Host] refused MainScreen.OnWillShowNextQuestion"));
		Assert.Equal(balance, WIInventory.Balance);
		Assert.Equal(30, Application.targetFrameRate);
		Program.Execute("tap Main/YesButton.OnClick");
		Assert.Equal(1, UserHandler.CurrentUser.Stats.YesCount);
		Assert.Contains("[GA] General:Button:Yes", m_Output);
		// the press reached ACEApp, the generic event handler
		Assert.Equal(60, Application.targetFrameRate);
	}

	[Fact]
	public void WhileADialogIsShownATapOutsideItIsRefused()
	{
		Start();
		ACEDialogManager.Instance.GetDialog<MessageDialogLight>().Show("title", "text");
		Program.Execute("tap Main/YesButton.OnClick");
		Assert.Contains("[Host] refused Main/YesButton.OnClick: behind the shown MessageDialogLight", m_Output);
		Assert.Equal(0, UserHandler.CurrentUser.Stats.YesCount);
		Program.Execute("tap MessageDialogLight.Dismiss 0");
		Program.Execute("tap Main/YesButton.OnClick");
		Assert.Equal(1, UserHandler.CurrentUser.Stats.YesCount);
	}
}
