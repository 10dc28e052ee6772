/*
 * Implements an on-screen keyboard that edits the static keyboardString, shared by every instance,
 * and copies it into inputField after each key. PrintSymbol applies the shift state and a
 * 15-character limit; holding backspace starts BackspaceRepeat and releasing it stops it. Shift
 * changes the case of the key labels, and shiftFlag records the state last drawn so labels are
 * redrawn only on change. Show and Hide slide the panel vertically, with blocker active while it
 * moves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class Keyboard : MonoBehaviour
{

	[System.NonSerialized]
	public static string keyboardString = string.Empty;
	public Transform keyboard;
	public InputField inputField;
	public bool isShiftPressed;
	private bool shiftFlag;
	public bool isVisible;
	
	public RectTransform labelRT;
	public GameObject blocker;
	
	
	// Use this for initialization
	public void Main ()
	{
	}
	
	public void Start ()
	{
		// shiftFlag starts true so that, while isShiftPressed is false, the first
		// UpdateButtonSymbols call sees a change and forces every label to lower case.
		shiftFlag = true;
		UpdateButtonSymbols ();
	}
	
	public void BackspacePressUI (bool state)
	{
		// Release stops every coroutine on BrGlobals.menu.keyboard; a press deletes one character
		// at once and starts the hold repeat there.
		if (!state) {
			BrGlobals.menu.keyboard.StopAllCoroutines ();
		} else {
			PrintSymbol ("backspace");
			BrGlobals.menu.keyboard.StartCoroutine (BackspaceRepeat (state));
		}
	}
	
	public void Update ()
	{
	}
	
	public void Show ()
	{
		this.gameObject.SetActive (true);
		StartCoroutine (ShowAnimation ());
	}
	
	public IEnumerator ShowAnimation ()
	{
		bool done = false;
		float timer = Time.realtimeSinceStartup;
		this.gameObject.SetActive (true);
		blocker.SetActive (true);
		
		RectTransform keybRT = GetComponent<RectTransform> ();
		
		float halfHeight = keybRT.rect.height / 2f;
		
		while (!done) {
			// The factor 4 makes the slide last 0.25 s of real time, so it also runs when
			// timeScale is 0; Mathf.Lerp clamps t. For a 400-high panel, y moves from -200 to 200.
			float t = (Time.realtimeSinceStartup - timer) * 4f;
			float y = Mathf.Lerp (-halfHeight, halfHeight, t);
			Vector2 pos = keybRT.anchoredPosition;
			pos.y = y;
			keybRT.anchoredPosition = pos;
			
			if (t >= 1f) {
				done = true;
			}
			
			yield return null;
		}
		
		Vector2 pos0 = keybRT.anchoredPosition;
		pos0.y = halfHeight;
		keybRT.anchoredPosition = pos0;
		
		blocker.SetActive (false);
		isVisible = true;
		
	}	
	
	public void Hide ()
	{
		StartCoroutine (HideAnimation ());
	}
	
	public IEnumerator HideAnimation ()
	{
		// isVisible drops at once, but the object is deactivated only when the slide ends.
		isVisible = false;
		bool done = false;
		float timer = Time.realtimeSinceStartup;
		
		blocker.SetActive (true);
		
		RectTransform keybRT = GetComponent<RectTransform> ();
		
		float halfHeight = keybRT.rect.height / 2f;
		
		while (!done) {
			float t = (Time.realtimeSinceStartup - timer) * 4f;
			float y = Mathf.Lerp (halfHeight, -halfHeight, t);
			Vector2 pos = keybRT.anchoredPosition;
			pos.y = y;
			keybRT.anchoredPosition = pos;
			
			if (t >= 1f) {
				done = true;
			}
			
			yield return null;
		}
		
		Vector2 pos0 = keybRT.anchoredPosition;
		pos0.y = -halfHeight;
		keybRT.anchoredPosition = pos0;
		
		this.gameObject.SetActive (false);
		
	}
	
	public void ShiftPress ()
	{
		isShiftPressed = !isShiftPressed;
		UpdateButtonSymbols ();
	}
	
	public void UpdateButtonSymbols ()
	{
		if (isShiftPressed != shiftFlag) {
			shiftFlag = isShiftPressed;
			
			foreach (Transform item in keyboard.transform) {
				foreach (Transform subItem in item) {
					if (subItem.name.Equals ("Text")) {
						string finalStr = subItem.GetComponent<Text> ().text.ToLower ();
						if (isShiftPressed) {
							finalStr = subItem.GetComponent<Text> ().text.ToUpper ();	
						}
						subItem.GetComponent<Text> ().text = finalStr;
					}
					
					// A key named shift in any case has its Picture child tinted dark (45) when
					// shift is on and grey (128) when off, the same colors as the press helpers
					// below.
					if (item.name.ToLower ().Equals ("shift") && subItem.name.Equals ("Picture")) {
						Color32 c = new Color32 (128, 128, 128, 255);
						if (isShiftPressed) {
							c = new Color32 (45, 45, 45, 255);
						}
						subItem.GetComponent<Image> ().color = c;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Same case update as UpdateButtonSymbols without the shift tint; both share shiftFlag, so
	/// after one runs the other does nothing until shift changes.
	/// </summary>
	public void ApplyTextCase ()
	{
		if (isShiftPressed != shiftFlag) {
			shiftFlag = isShiftPressed;
			
			foreach (Transform item in keyboard) {
				foreach (Transform subItem in item) {
					if (subItem.name.Equals ("Text")) {
						Text label = subItem.GetComponent<Text> ();
						string finalStr = label.text.ToLower ();
						if (isShiftPressed) {
							finalStr = finalStr.ToUpper ();
						}
						label.text = finalStr;
					}
				}
			}
		}
	}
	
	public void PrintSymbol (string s)
	{
		s = s.ToLower ();

		if (isShiftPressed) {
			s = s.ToUpper ();	
		}
		
		// Comparing in lower case keeps backspace recognized after shift has turned it to upper
		// case.
		if (s.ToLower ().Equals ("backspace")) {
			if (keyboardString.Length > 0) {
				keyboardString = keyboardString.Substring (0, keyboardString.Length - 1);
			}
		}
		else {
			keyboardString += s;	
		}
		
		// Example: at 15 characters, typing x gives 16 and the cut brings back the first 15, so
		// extra keys are ignored.
		if (keyboardString.Length > 15) {
			keyboardString = keyboardString.Substring (0, 15);	
		} 
		inputField.text = keyboardString;
	}
	
	public IEnumerator BackspaceRepeat (bool state)
	{
		// Repeating begins after a 0.5 s hold, then deletes one character every 0.06 s; real time
		// keeps it repeating when timeScale is 0.
		float autoType = Time.realtimeSinceStartup + 0.5f;

		// state never changes inside the loop, so it runs until BackspacePressUI(false) stops the
		// coroutine.
		while (state) {
			if (Time.realtimeSinceStartup > autoType) {
				PrintSymbol ("backspace");
				autoType = Time.realtimeSinceStartup + 0.06f;
			}
			yield return null;
		}
		

	}
	
	public static string SetKeyboardText (string text)
	{
		// inputField is not updated here; it shows the new text after the next PrintSymbol.
		keyboardString = text;
		return keyboardString;
	}
	
	public void SetKeybordString (Text txt)
	{
		keyboardString = txt.text;
	}
	
	public void CharColorNormal (Text txt)
	{
		txt.color = new Color32 (128, 128, 128, 255);
	}

	public void CharColorPressed (Text txt)
	{
		txt.color = new Color32 (45, 45, 45, 255);
	}

	public void ImageColorNormal (Image txt)
	{
		txt.color = new Color32 (128, 128, 128, 255);
	}

	public void ImageColorPressed (Image txt)
	{
		txt.color = new Color32 (45, 45, 45, 255);
	}
	
	
}
