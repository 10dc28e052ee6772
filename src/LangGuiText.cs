/*
 * At start, loads localization storage and shows the string for locID in this object's GUIText.
 */
using UnityEngine;
public class LangGuiText : MonoBehaviour {
	public 	string locID;
	
	
	public void Start ()
	{
		LocalizationManager.GetInstance().LoadStorage();
		string text = GTXTStorageLoc.Instance.Get (locID);
		GetComponent<GUIText> ().text =text;
		
	}
}
