using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Lang : MonoBehaviour
{
	public 	string locID;
	
	//static being body the all object Lang
	//init text into static prop because the main menu work
	// and close but the static prop persistance
	[NonSerialized]
	public static
	string  strConnectionFiled = null;
	/// <summary>
	/// Static so the status messages outlive the menu that loaded them and are shared by every
	/// Lang.
	/// </summary>
	public static
	string strLoading, strUploadComplete, strUploadFiled, strUploading;
	
	public void Start ()
	{
		LocalizationManager.GetInstance().LoadStorage();
		// Needs a Text component on this object.
		string text = GTXTStorageLoc.Instance.Get (locID);
		GetComponent<Text> ().text =text;
		// Only the first Lang to start fills the shared messages; strLoading being null marks them
		// as not yet loaded.
		if (strLoading == null) {
			strLoading = GTXTStorageLoc.Instance.Get("loading");
			strConnectionFiled= GTXTStorageLoc.Instance.Get("con_failed");
			strUploading= GTXTStorageLoc.Instance.Get("upl_ing");
			strUploadFiled= GTXTStorageLoc.Instance.Get("upl_fail");
			strUploadComplete= GTXTStorageLoc.Instance.Get("upl_comp");
		}
	}
}
