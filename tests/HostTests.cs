using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class HostTests : IDisposable
{
	readonly List<string> m_Printed = new List<string>();

	public HostTests()
	{
		EngineHost.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "whatif-host-" + Guid.NewGuid().ToString("N"));
		EngineHost.Output += m_Printed.Add;
	}

	public void Dispose() { EngineHost.Output -= m_Printed.Add; }

	static string Label(string field)
	{
		UILabel label = (UILabel)typeof(MainScreen).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.GetValue(Object.FindObjectOfType<MainScreen>());
		return label.isVisible ? label.text : null;
	}

	[Fact]
	public void StartLoadsTheMainSceneAndShowsTheFirstQuestion()
	{
		SceneBuilder.BuildScene0();
		Assert.NotNull(Object.FindObjectOfType<LoadMainScene>());
		Program.Run(0.5f);
		Assert.Null(Object.FindObjectOfType<LoadMainScene>());
		Assert.Equal("", Label("m_GiftLabel"));
		Program.Run(3f);
		Assert.NotEqual("", Label("m_GiftLabel"));
		Assert.NotEqual("", Label("m_CurseLabel"));
		Assert.Contains("[Log] Questions ready!", m_Printed);
		Assert.DoesNotContain(m_Printed, l => l.StartsWith("[Error]"));
	}

	[Fact]
	public void TapIsRefusedWhileTheMainCameraIsOffButTheRetryDialogStaysTappable()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		SceneBuilder.BuildScene0();
		Program.Run(0.5f);
		Program.Execute("tap MainScreen.OnYesClicked");
		Assert.Contains(m_Printed, l => l.StartsWith("[Host] refused MainScreen.OnYesClicked"));
		Assert.NotNull(Object.FindObjectOfType<ConfirmationDialog>());

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Program.Execute("tap ConfirmationDialog.Dismiss 1");
		Assert.Contains("[Log] Questions ready!", m_Printed);
		Program.Run(3f);
		m_Printed.Clear();
		Program.Execute("tap MainScreen.OnYesClicked");
		Assert.Contains(m_Printed, l => l.StartsWith("[GA] Game:Answer:Yes"));
	}
}
