/*
 * Adds a web view to its object on wake, starts it hidden, and loads a question's comment page
 * from the configured base address followed by the question's Id. Loading does not show the view;
 * Show must follow.
 */
using System;
using UnityEngine;

/// <summary>Shows the comment page of a question in the web view.</summary>
public class CommentWebView : ACEMonoSingleton<CommentWebView>
{
	[SerializeField] string m_CommentsUrl = "http://localhost/comments/";

	WebViewObject m_WebView;

	public event Action OnWebViewDismissed;

	protected override void OnAwake()
	{
		base.OnAwake();
		m_WebView = gameObject.AddComponent<WebViewObject>();
		m_WebView.SetVisibility(false);
		m_WebView.OnClosed += OnClosed;
	}

	public void Load(Question question)
	{
		m_WebView.LoadURL(m_CommentsUrl + question.Id);
	}

	public void Show()
	{
		m_WebView.SetVisibility(true);
	}

	public void Hide()
	{
		m_WebView.SetVisibility(false);
	}

	void OnClosed()
	{
		// The view is hidden before OnWebViewDismissed fires.
		Hide();
		if (OnWebViewDismissed != null) OnWebViewDismissed();
	}
}
