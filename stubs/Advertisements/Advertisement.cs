// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): every placement is ready once initialized (none when Host.AdsFail) and a show ends at once with a chosen result. Not the real SDK.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		/// <summary>Stand-in only: the result the next shows end with (Finished unless a test picks another).</summary>
		internal static ShowResult NextResult = ShowResult.Finished;
		internal static int ShowCount;
		internal static string LastPlacementId;
		private static bool initialized;

		public static bool isSupported
		{
			get { return true; }
		}

		public static void Initialize(string gameId, bool testMode)
		{
			initialized = true;
		}

		public static bool IsReady()
		{
			return IsReady(null);
		}

		public static bool IsReady(string placementId)
		{
			return initialized && !Host.AdsFail;
		}

		public static void Show(string placementId)
		{
			Show(placementId, null);
		}

		/// <summary>An ad that is not ready ends with Failed without playing.</summary>
		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = ShowResult.Failed;
			if (IsReady(placementId))
			{
				ShowCount++;
				LastPlacementId = placementId;
				result = NextResult;
			}
			if (options != null && options.resultCallback != null)
			{
				options.resultCallback(result);
			}
		}

		internal static void Reset()
		{
			NextResult = ShowResult.Finished;
			ShowCount = 0;
			LastPlacementId = null;
			initialized = false;
		}
	}
}
