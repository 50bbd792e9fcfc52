// Stand-in for the web-view plugin: no browser; it keeps the url, margins and visibility it is given.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public Action<string> callback { get; private set; }
    public string url { get; private set; }
    public int[] margins { get; private set; }
    public bool visibility { get; private set; }

    public void Init(Action<string> cb = null) { callback = cb; }

    public void LoadURLWithData(string url) { this.url = url; }

    public void SetMargins(int left, int top, int right, int bottom) { margins = new[] { left, top, right, bottom }; }

    public void SetVisibility(bool v) { visibility = v; }
}
