/*
 * Keeps a Text label in step with Keyboard.keyboardString, starting from BrGlobals.playerName and
 * able to reset to it. Update copies any changed string into the label, trims it when the label
 * grows too wide, and switches the ContentSizeFitter mode depending on whether the text is empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI; 
[Serializable]
public class NameLabelUpdater : MonoBehaviour {
	public bool updateKeyboard;
	private ContentSizeFitter fitter;
	private string labelName;
	private RectTransform rT;
	private Text txt;
	public void Main(){ 
	}
public void ResetToPlayerName() {
		Keyboard.keyboardString = BrGlobals.playerName;
		this.labelName = BrGlobals.playerName;
		this.txt.text = BrGlobals.playerName;

}
public void Start(){
		this.txt = base.GetComponent<Text>();
		this.fitter = base.GetComponent<ContentSizeFitter>();
		Keyboard.keyboardString = BrGlobals.playerName;
		this.labelName = BrGlobals.playerName;
		this.txt.text = BrGlobals.playerName;
		this.rT = base.GetComponent<RectTransform>();

}
public void Update(){
		if (Keyboard.keyboardString.Length >= 0 && !Keyboard.keyboardString.Equals(this.labelName)) {
			this.txt.text = Keyboard.keyboardString;
			this.labelName = Keyboard.keyboardString;
		}
		if (this.updateKeyboard) {
			// While updateKeyboard is set and the label is wider than 330 units, the last
			// character is dropped, one per frame.
			if (this.rT.rect.width > 330) {
				Keyboard.keyboardString = Keyboard.keyboardString.Substring(0, (Keyboard.keyboardString.Length - 1));
				this.txt.text = Keyboard.keyboardString;
				this.labelName = Keyboard.keyboardString;
			}
		}
		if (this.txt.text.Length == 0) {
			this.fitter.horizontalFit = ContentSizeFitter.FitMode.MinSize;
		} else {
			this.fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
		}

}
}
