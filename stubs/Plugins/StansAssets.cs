// Stand-in for Stan's Assets (Mobile Social Plugin): the SA_Singleton<T> base, SPTwitter and TWResult.
// No network: Init, sign-in and posting all succeed at once, and a post is only logged.
using System;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	/// <summary>The live instance, or a new GameObject named after T carrying one.</summary>
	public static T Instance {
		get {
			if (_instance == null) {
				_instance = (T)FindObjectOfType (typeof(T));
				if (_instance == null) {
					_instance = new GameObject (typeof(T).Name).AddComponent<T> ();
				}
			}
			return _instance;
		}
	}
}

public class TWResult
{
	private bool _IsSucceeded;

	public TWResult (bool IsResSucceeded)
	{
		_IsSucceeded = IsResSucceeded;
	}

	public bool IsSucceeded {
		get { return _IsSucceeded; }
	}
}

public class SPTwitter : SA_Singleton<SPTwitter>
{
	public Action<TWResult> OnTwitterInitedAction;
	public Action<TWResult> OnAuthCompleteAction;
	public Action<TWResult> OnPostingCompleteAction;

	public void Init ()
	{
		Debug.Log ("[Twitter] init");
		if (OnTwitterInitedAction != null)
			OnTwitterInitedAction (new TWResult (true));
	}

	public void AuthenticateUser ()
	{
		Debug.Log ("[Twitter] user authenticated");
		if (OnAuthCompleteAction != null)
			OnAuthCompleteAction (new TWResult (true));
	}

	public void Post (string status)
	{
		Debug.Log ("[Twitter] posted: " + status);
		if (OnPostingCompleteAction != null)
			OnPostingCompleteAction (new TWResult (true));
	}

	public void Post (string status, Texture2D texture)
	{
		Debug.Log ("[Twitter] posted: " + status + " (image: " + (texture == null ? "none" : texture.name) + ")");
		if (OnPostingCompleteAction != null)
			OnPostingCompleteAction (new TWResult (true));
	}
}
