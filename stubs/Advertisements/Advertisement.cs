// Stand-in for Unity Ads, UnityEngine.Advertisements (not rebuilt): the ad service can't be had
// here, so no ad is ever ready and Show does nothing, unless a test makes one ad ready.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		private static ShowResult? readyAd;

		public static bool IsReady()
		{
			return readyAd.HasValue;
		}

		/// <summary>Shows the ready ad, if any: it ends with the test's result and is used up.</summary>
		public static void Show(string placementId, ShowOptions options)
		{
			if (!readyAd.HasValue)
				return;
			ShowResult result = readyAd.Value;
			readyAd = null;
			if (options != null && options.resultCallback != null)
				options.resultCallback(result);
		}

		/// <summary>Only tests call this: one ad becomes ready and, once shown, ends with the given result.</summary>
		public static void TestAdReady(ShowResult result)
		{
			readyAd = result;
		}
	}
}
