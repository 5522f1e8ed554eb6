/*
 * Drives the engine host through text commands such as "tap" and checks, from the printed lines
 * and the game state, when a tap is refused and when it reaches its handler. Each test starts from
 * the reset engine that the base class prepares. The Collection attribute puts these tests in one
 * xUnit collection, so they run one after another against the shared static engine.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class HostTests : SceneTest
{
	[Fact]
	public void TapIsRefusedWhileTheMainCameraIsOffButTheRetryDialogStaysTappable()
	{
		// Going offline before the scene is built makes the question fetch fail. Half a second in,
		// the retry dialog is up while the UI camera is still off, as the refusal message names
		// it.
		Application.internetReachability = NetworkReachability.NotReachable;
		SceneBuilder.BuildScene0();
		Program.Run(0.5f);
		// The refused tap must leave the first question unshown. While still offline, the dialog's
		// Yes retries and fails again, so the dialog stays up.
		Program.Execute("tap Main/YesButton.OnClick");
		Assert.Contains(m_Output, l => l.StartsWith("[Host] refused Main/YesButton.OnClick: the UICamera of UI Root is disabled"));
		Assert.NotNull(Object.FindObjectOfType<ConfirmationDialog>());
		Assert.NotEqual("you could fly", Text(Main, "m_GiftLabel"));
		Program.Execute("tap ConfirmationDialog/YesButton.OnClick");
		Program.Run(1f);
		Assert.NotNull(Object.FindObjectOfType<ConfirmationDialog>());

		// Back online, the same tap retries the fetch. After 3 s the first classic question shows
		// and the dialog is gone.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Program.Execute("tap ConfirmationDialog/YesButton.OnClick");
		Program.Run(3f);
		Assert.Contains("[Log] Questions ready!", m_Output);
		Assert.Null(Object.FindObjectOfType<ConfirmationDialog>());
		Assert.Equal(Classic, GameSettings.Instance.GameMode.Id);
		Assert.Equal("you could fly", Text(Main, "m_GiftLabel"));
		// Clearing the output makes the next assertion about this tap alone.
		m_Output.Clear();
		Program.Execute("tap Main/YesButton.OnClick");
		Assert.Contains(m_Output, l => l.StartsWith("[GA] Game:Answer:Yes"));
	}

	[Fact]
	public void ATapReachesOnlyTheEventsOfWhatHasACollider()
	{
		Start();
		Program.Execute("tap Main/YesButton.OnClick");
		Assert.Equal(1, UserHandler.CurrentUser.Stats.YesCount);
		Assert.Contains("[GA] General:Button:Yes", m_Output);
		Program.Execute("tap Main/QuestionCard.OnClick");
		Program.Run(0.5f);
		Assert.Equal("you never had to sleep", Text(Main, "m_GiftLabel"));

		// The test expects dismissing this dialog through its close button to add 100000, one of
		// the values passed to Show.
		ACEDialogManager.Instance.GetDialog<AchievementDialog>().Show(1, 3, 10, 100000, 25);
		int balance = WIInventory.Balance;
		// Three taps are refused here: a method that is not an NGUI event, an object with no
		// collider, and a tap with an extra word. None of them may pay, so the balance stays
		// unchanged until the proper close tap.
		Program.Execute("tap AchievementDialog.OnDidDismiss");
		Program.Execute("tap Main/ToComments.OnClick");
		Program.Execute("tap AchievementDialog/CloseButton.OnClick 1");
		Assert.Contains("[Host] refused AchievementDialog.OnDidDismiss: OnDidDismiss is not an NGUI event", m_Output);
		Assert.Contains("[Host] refused Main/ToComments.OnClick: nothing to touch there (no collider)", m_Output);
		Assert.Contains("[Host] tap takes 1 word(s) after it: tap AchievementDialog/CloseButton.OnClick 1", m_Output);
		Assert.Equal(balance, WIInventory.Balance);
		Program.Execute("tap AchievementDialog/CloseButton.OnClick");
		Assert.Equal(balance + 100000, WIInventory.Balance);
	}

	[Fact]
	public void WhileDialogsAreShownOnlyTheLastShownTakesTaps()
	{
		Start();
		// The dialog shown last is on top. Taps behind it, on the main screen and on the earlier
		// dialog, are both refused.
		ACEDialogManager.Instance.GetDialog<MessageDialogLight>().Show("title", "text");
		ACEDialogManager.Instance.GetDialog<ConfirmationDialog>().Show("title", "text");
		Program.Execute("tap Main/YesButton.OnClick");
		Program.Execute("tap MessageDialogLight/CloseButton.OnClick");
		Assert.Contains("[Host] refused Main/YesButton.OnClick: behind the shown ConfirmationDialog", m_Output);
		Assert.Contains("[Host] refused MessageDialogLight/CloseButton.OnClick: behind the shown ConfirmationDialog", m_Output);
		// Closing the top dialog makes the message dialog the top one, so its close button then
		// works. Only once both are gone does Yes add to the count.
		Program.Execute("tap ConfirmationDialog/CloseButton.OnClick");
		Program.Execute("tap MessageDialogLight/CloseButton.OnClick");
		Assert.Equal(0, UserHandler.CurrentUser.Stats.YesCount);
		Program.Execute("tap Main/YesButton.OnClick");
		Assert.Equal(1, UserHandler.CurrentUser.Stats.YesCount);
	}
}
