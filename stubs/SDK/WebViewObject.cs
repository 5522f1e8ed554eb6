// Stand-in for the unity-webview plugin's WebViewObject: keeps the loaded URL and visibility (nothing is rendered); Close() is the
// user closing the view and raises OnClosed.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public event Action OnClosed;

	public string Url { get; private set; }
	public bool Visible { get; private set; }

	public void LoadURL(string url)
	{
		Url = url;
		SdkSession.Print("[WebView] load " + url);
	}

	public void SetVisibility(bool visible)
	{
		if (Visible == visible) return;
		Visible = visible;
		SdkSession.Print(visible ? "[WebView] shown" : "[WebView] hidden");
	}

	public void Close()
	{
		SetVisibility(false);
		if (OnClosed != null) OnClosed();
	}
}
