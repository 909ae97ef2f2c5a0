/*
 * Plays rewarded video ads through Unity Ads and AdColony and raises the static
 * BecomeVideoAdsFinished event when a view counts as completed. Start initialises both networks.
 * showVideo tries Unity Ads first and falls back to AdColony. showUnityAd shows a toast when no
 * Unity ad is ready. showAdColony does nothing if no video is available.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class BecomeVideoAds : MonoBehaviour
{
	
	public static event System.Action BecomeVideoAdsFinished;
	
	//앱 키
	private string UnityAdKey = "XXXXX";
	private string AdColony_AppId = "XXXXX";
	private string AdColony_ZoneId = "XXXXX";

	private static BecomeVideoAds _instance = null;
		 //This is only for global usage
	public static BecomeVideoAds Instance {
		get {
			if (_instance == null) {
				// Looked up once on first access and then cached; FindObjectOfType returns null
				// when no BecomeVideoAds is in the loaded scenes, so callers need one placed in a
				// scene.
				_instance = (BecomeVideoAds)FindObjectOfType (typeof(BecomeVideoAds));
			}
			return _instance;
		}
	}

	void Start ()
	{
		if (Advertisement.isSupported) {
			Advertisement.Initialize (UnityAdKey);
		}
		// Sends AdColony results to OnV4VCResult, so both networks raise the same event.
		AdColony.OnV4VCResult = OnV4VCResult;
		AdColony.Configure ("1.0", AdColony_AppId, AdColony_ZoneId);
	}

	//동영상 보여주기
	public void showVideo ()
	{
		if (Advertisement.IsReady ()) {
			ShowOptions options = new ShowOptions ();
			 
			// Only a Finished result raises the event; Skipped and Failed results are dropped
			// without notice.
			options.resultCallback = result => {
				if (result == ShowResult.Finished) {
					if (BecomeVideoAdsFinished != null) {
						BecomeVideoAdsFinished ();
					}
				}
			};
			Advertisement.Show (null, options);
		} else if (AdColony.IsVideoAvailable(AdColony_ZoneId)) {
			AdColony.ShowV4VC(false, AdColony_ZoneId);
		}
	}

	public void showUnityAd(){
		if (Advertisement.IsReady ()) {
			ShowOptions options = new ShowOptions ();
			
			options.resultCallback = result => {
				if (result == ShowResult.Finished) {
					if (BecomeVideoAdsFinished != null) {
						BecomeVideoAdsFinished ();
					}
				}
			};
			Advertisement.Show (null, options);
		} else {
			Base.Instance.showToast ("동영상 광고가 부족합니다. 시간이 지난 후에 다시 시도해 주세요");
		}
	}

	public void showAdColony(){
		if (AdColony.IsVideoAvailable(AdColony_ZoneId)) {
			AdColony.ShowV4VC(false, AdColony_ZoneId);
		}
	}

	void OnV4VCResult (bool success, string name, int amount) {
		if (success) {
			if (BecomeVideoAdsFinished != null) {
				BecomeVideoAdsFinished ();
			}
		}
	}


}
