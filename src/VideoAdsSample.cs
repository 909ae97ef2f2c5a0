/*
 * Test screen with three IMGUI buttons for the BecomeVideoAds show methods; it logs each
 * completion event it receives.
 */
using UnityEngine;

public class VideoAdsSample : MonoBehaviour {
	
	void OnEnable ()
	{
		Debug.Log ("OnEnable");
		BecomeVideoAds.BecomeVideoAdsFinished += BecomeVideoAdsFinished;
	}
	
	void OnDisable ()
	{
		Debug.Log ("OnDisable");
		// Pairs with OnEnable so the static event does not keep calling a disabled component.
		BecomeVideoAds.BecomeVideoAdsFinished -= BecomeVideoAdsFinished;
	}
	
	void BecomeVideoAdsFinished ()
	{
		Debug.Log ("BecomeVideoAdsFinished");
	}

	void OnGUI ()
	{
		// Screen.width / 2 is integer division; on 1080x1920 each button is 540x192.
		float w = Screen.width / 2;
		float h = Screen.height / 10;
		
		if (GUI.Button (new Rect (w / 2, 0, w, h), "Show VideoAds"))
			BecomeVideoAds.Instance.showVideo ();
		
		if (GUI.Button (new Rect (w / 2, h, w, h), "Show UnityAds"))
			BecomeVideoAds.Instance.showUnityAd();
		
		if (GUI.Button (new Rect (w / 2, h * 2, w, h), "Show AdColony"))
			BecomeVideoAds.Instance.showAdColony ();
	}
}
