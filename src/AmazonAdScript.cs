/*
 * Drives an Android ad plugin through static Java calls: Start initializes it, OnLoad and OnShow
 * request a load or a show, and the public On* callbacks record each outcome in shared flags. A
 * failed load or a closed ad sets _reloadAdFlag, and Update turns each set flag into one new load
 * until six failures have built up without an ad being shown.
 */
using UnityEngine;

public class AmazonAdScript : MonoBehaviour
{

	private bool _isShowingAds;
	private bool _canShowInter;
	private bool _reloadAdFlag;
	private int _retryLoadCount;
	private AndroidJavaClass _plugin;

	private string _key = "YOUR_AMAZON_APP_KEY";

	void Awake ()
	{
		_canShowInter = false;
		_reloadAdFlag = false;
		_retryLoadCount = 0;
		this.name = "Amazon";
	}

	void Start ()
	{	
		init (_key, _isShowingAds);
	}

	void Update ()
	{
		if (_reloadAdFlag && _retryLoadCount < 6) {
			// Clearing the flag before loading gives one retry per callback; the failure count
			// returns to zero only in OnAdShown.
			_reloadAdFlag = false;
			loadAd ();
		}
	}

	public void OnShow ()
	{
		Debug.Log ("OnShow");
		showAd ();
	}
	
	public void OnLoad ()
	{
		Debug.Log ("OnLoad");
		loadAd ();
	}
	
	private void init (string key, bool isDebug)
	{
		// Outside Android, or if the Java class cannot be created, _plugin stays null and later
		// load and show calls do nothing.
		if (_plugin == null && Application.platform == RuntimePlatform.Android) {
			try {
				_plugin = new AndroidJavaClass ("com.selrora.AmazonTool");
				bool result = _plugin.CallStatic<bool> ("init", key, isDebug);
				Debug.Log ("init result = " + result);
			} catch (System.Exception e) {
				Debug.Log ("init error: " + e.ToString ());
			}
		}
	}

	private void loadAd ()
	{
		if (_plugin != null) {
			_plugin.CallStatic ("loadAd");
		}
	}

	private void showAd ()
	{
		if (_plugin != null) {
			_plugin.CallStatic ("showAd");
		}
	}

	public void OnAdShown (string error)
	{
		_canShowInter = true;
		_reloadAdFlag = false;
		_retryLoadCount = 0;
	}

	public void OnAdLoadFailed (string msg)
	{
		_canShowInter = false;
		_reloadAdFlag = true;
		_retryLoadCount++;
	}
	
	public void OnAdClosed (string msg)
	{
		_canShowInter = false;
		_reloadAdFlag = true;
	}
	
	public void OnAdLoadError (string msg)
	{
		_canShowInter = false;
		_reloadAdFlag = true;
		_retryLoadCount++;
	}

	public bool IsAdVisible ()
	{
		return _canShowInter;
	}
	
	public void TriggerShowAd ()
	{
		showAd ();
	}
	
}
