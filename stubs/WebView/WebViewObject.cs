// Stand-in for unity-webview's WebViewObject: a web view that keeps its callbacks, margins,
// visibility and URL. No page is ever loaded (no URL is called here), so no callback fires.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private Action<string> m_OnMessage;
	private Action<string> m_OnError;
	private Action<string> m_OnLoaded;
	private string m_Url;
	private bool m_Visible;
	private int m_Left, m_Top, m_Right, m_Bottom;

	public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> ld, bool enableWKWebView)
	{
		m_OnMessage = cb;
		m_OnError = err;
		m_OnLoaded = ld;
	}

	public void LoadURL(string url)
	{
		m_Url = url;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		m_Left = left;
		m_Top = top;
		m_Right = right;
		m_Bottom = bottom;
	}

	public void SetVisibility(bool v)
	{
		m_Visible = v;
	}
}
