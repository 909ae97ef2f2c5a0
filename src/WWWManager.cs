using UnityEngine;
using System.Collections;

/// <summary>
/// Small HTTP helper on the Base object: get() sends a GET request and OnHttpRequest hands the
/// finished WWW to the listeners with the caller's id.
/// </summary>
public class WWWManager : MonoSingleton<WWWManager>
{
    public delegate void OnHttpRequestDelegate(int id, WWW www);

    /// <summary>
    /// Raised once per request, always on a later frame than get(): MainScene attaches its handler
    /// right after calling get. Handlers check www.error themselves.
    /// </summary>
    public event OnHttpRequestDelegate OnHttpRequest;

    public void get(int id, string url)
    {
        StartCoroutine(requestCoroutine(id, url));
    }

    IEnumerator requestCoroutine(int id, string url)
    {
        WWW www = new WWW(url);

        // The request is never done during get(), so the event always comes on a later frame.
        yield return www;

        if (OnHttpRequest != null)
        {
            OnHttpRequest(id, www);
        }
    }
}
