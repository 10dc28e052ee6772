/*
 * Keeps one analytics object across scenes: the first instance starts the SDK with productId, uses
 * the device id as the account and ends the SDK on destroy, while later copies are destroyed and,
 * with shouldInit false, skip both.
 */
using UnityEngine;

public class TalkingDataScript : MonoBehaviour
{
	public string productId;
	private static TalkingDataScript instance = null;
	private bool shouldInit;

	void Awake ()
	{
		if (instance != null) {
			shouldInit = false;
			DestroyObject (gameObject);
		} else {
			instance = this;
			DontDestroyOnLoad (gameObject);
			shouldInit = true;
		}
	}

	void Start ()
	{
		if (shouldInit) {
			Debug.Log ("start...!!!!!!!!!!");
			//初始化SDK
			TalkingDataGA.OnStart (productId, "Google");
			//设置账户
			TDGAAccount.SetAccount (TalkingDataGA.GetDeviceId ());
		}
	}
	
	void OnDestroy ()
	{
		if (shouldInit) {
			//停止SDK 请在主Activity的onDestory方法中调用onEnd 确保数据发送。
			TalkingDataGA.OnEnd();
			Debug.Log ("onDestroy");
		}		
	}
}
