/*
 * Wraps the Unity Ads static API: Start initializes it where supported, and the show methods start
 * the video or rewardedVideo placement only when an ad is ready, returning whether a show was
 * started.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class OpUnityAds : MonoBehaviour
{
		[System.NonSerialized]
		private static bool _isShowingAds = false;
		private static string _appId = "YOUR_UNITY_ADS_GAME_ID";
		
		// Use this for initialization
		void Start ()
		{
				if (Advertisement.isSupported)
						Advertisement.Initialize (_appId, _isShowingAds);
		}
	
		public bool ShowVideoIfReady ()
		{
				if (!Advertisement.IsReady ()) {
						return false;
				}
				Advertisement.Show ("video");
				return true;
		}
		
		public bool IsVideoReady ()
		{
				return Advertisement.IsReady ();
		}
		

		public delegate void OpUnityAdsCallback (bool bSuccess, string msg);

	
		public bool ShowRewardedVideo (OpUnityAdsCallback callback)
		{
				if (!Advertisement.IsReady ("rewardedVideo")) {
						return false;
				}
				// The callback runs when the ad ends and reports success only for
				// ShowResult.Finished; a skip or failure gives false, with the result name as the
				// message.
				var options = new ShowOptions { resultCallback = result => {
			    if (callback != null){
			    	callback(result == ShowResult.Finished, result.ToString());
			    }
			} };
				
				Advertisement.Show ("rewardedVideo", options);
				
				return true;
		}
		
		public bool IsRewardedVideoReady ()
		{
				return Advertisement.IsReady ("rewardedVideo");
		}
}
