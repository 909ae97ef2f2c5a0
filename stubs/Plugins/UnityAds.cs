// Stand-in for Unity Ads (the legacy asset-store API, namespace UnityEngine.Advertisements). Nothing
// is shown: after Initialize an ad is always ready, and Show plays it to the end at once.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		private static bool initialized;

		public static bool isSupported {
			get { return true; }
		}

		public static void Initialize (string appId)
		{
			Debug.Log ("[UnityAds] Initialize " + appId);
			initialized = true;
		}

		/// <summary>True once Initialize has run.</summary>
		public static bool IsReady ()
		{
			return initialized;
		}

		/// <summary>The video plays to the end at once: resultCallback(ShowResult.Finished).</summary>
		public static void Show (string zoneId, ShowOptions options)
		{
			Debug.Log ("[UnityAds] Show " + (zoneId ?? "(default zone)") + ", finished");
			if (options != null && options.resultCallback != null)
				options.resultCallback (ShowResult.Finished);
		}
	}
}
