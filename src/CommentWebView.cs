using System;
using UnityEngine;

/// <summary>Shows the comment page of a question in the web view.</summary>
public class CommentWebView : ACEMonoSingleton<CommentWebView>
{
	[SerializeField] string m_CommentsUrl = "http://localhost/comments/";

	WebViewObject m_WebView;

	public event Action OnWebViewDismissed;

	WebViewObject WebView
	{
		get
		{
			if (m_WebView == null)
			{
				m_WebView = gameObject.AddComponent<WebViewObject>();
				m_WebView.SetVisibility(false);
				m_WebView.OnClosed += OnClosed;
			}
			return m_WebView;
		}
	}

	public void Load(Question question)
	{
		WebView.LoadURL(m_CommentsUrl + question.Id);
	}

	public void Show()
	{
		WebView.SetVisibility(true);
	}

	public void Hide()
	{
		WebView.SetVisibility(false);
	}

	void OnClosed()
	{
		Hide();
		if (OnWebViewDismissed != null) OnWebViewDismissed();
	}
}
