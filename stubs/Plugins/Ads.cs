// Stand-ins for the ad plug-ins: BC21ADLib (front/end interstitials), PelraRaPlugin (banners),
// BecomeOfferwallAds (offerwall wrapper) and AdColony (legacy V4VC rewarded video). Nothing is shown:
// each request is logged, the front ad closes at once and a rewarded video always plays to the end.
using System;
using UnityEngine;

public static class BC21ADLib
{
	public static bool IsActiveADMid = false;
	public static bool IsClosedADFront = false;

	/// <summary>The front ad "closes" at once: IsClosedADFront becomes true and onClosed runs.</summary>
	public static void ReqADFront (Action onClosed, bool flag)
	{
		Debug.Log ("[BC21ADLib] front ad requested (" + flag + "), closed");
		IsClosedADFront = true;
		if (onClosed != null)
			onClosed ();
	}

	public static void ReqADMid ()
	{
		Debug.Log ("[BC21ADLib] mid ad requested");
	}

	public static void ReqADEnd ()
	{
		Debug.Log ("[BC21ADLib] end ad requested");
	}
}

public class PelraRaPlugin : SA_Singleton<PelraRaPlugin>
{
	public bool isInitSuccess = true;

	public void showBannerMain (bool isClosedADFront, bool isActiveADMid)
	{
		Debug.Log ("[PelraRaPlugin] showBannerMain (" + isClosedADFront + ", " + isActiveADMid + ")");
	}

	public void showBannerInGame (bool isClosedADFront, bool isActiveADMid)
	{
		Debug.Log ("[PelraRaPlugin] showBannerInGame (" + isClosedADFront + ", " + isActiveADMid + ")");
	}

	public void hideBanner ()
	{
		Debug.Log ("[PelraRaPlugin] hideBanner");
	}
}

public class BecomeOfferwallAds : MonoBehaviour
{
	private static BecomeOfferwallAds _instance;

	/// <summary>The live instance, or a new GameObject carrying one.</summary>
	public static BecomeOfferwallAds Instance {
		get {
			if (_instance == null) {
				_instance = (BecomeOfferwallAds)FindObjectOfType (typeof(BecomeOfferwallAds));
				if (_instance == null)
					_instance = new GameObject ("BecomeOfferwallAds").AddComponent<BecomeOfferwallAds> ();
			}
			return _instance;
		}
	}

	public void showOfferwall_FreeCharge1 ()
	{
		Debug.Log ("[Offerwall] showOfferwall_FreeCharge1");
	}

	public void showOfferwall_FreeCharge2 ()
	{
		Debug.Log ("[Offerwall] showOfferwall_FreeCharge2");
	}

	public void showOfferwall_FreeCharge3 ()
	{
		Debug.Log ("[Offerwall] showOfferwall_FreeCharge3");
	}

	public void showOfferwall_FreeCharge4 ()
	{
		Debug.Log ("[Offerwall] showOfferwall_FreeCharge4");
	}
}

public static class AdColony
{
	public delegate void V4VCResultDelegate (bool success, string name, int amount);

	public static V4VCResultDelegate OnV4VCResult;

	private static bool configured;

	public static void Configure (string app_version, string app_id, params string[] zone_ids)
	{
		Debug.Log ("[AdColony] Configure " + app_version + " " + app_id + " zones: " + string.Join (",", zone_ids ?? new string[0]));
		configured = true;
	}

	/// <summary>True once Configure has run.</summary>
	public static bool IsVideoAvailable (string zone_id)
	{
		return configured;
	}

	/// <summary>The video plays to the end at once: OnV4VCResult(true, zone_id, 1).</summary>
	public static bool ShowV4VC (bool popup_result, string zone_id)
	{
		Debug.Log ("[AdColony] ShowV4VC " + zone_id + ", finished");
		if (OnV4VCResult != null)
			OnV4VCResult (true, zone_id, 1);
		return true;
	}
}
