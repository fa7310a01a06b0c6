// Stand-in for Unity Ads (UnityEngine.Advertisements, legacy API): always ready; a show prints what it
// would play and a shown ad finishes (its result callback gets ShowResult.Finished). No network.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static void Initialize(string gameId)
		{
			Debug.Log("[UnityAds] initialize " + gameId);
		}

		public static bool IsReady()
		{
			return true;
		}

		public static bool IsReady(string placementId)
		{
			return true;
		}

		public static void Show()
		{
			Show(null, null);
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log("[UnityAds] show " + (placementId ?? "default placement") + ": finished");
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(ShowResult.Finished);
		}
	}
}
