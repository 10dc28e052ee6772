/*
 * Hides a group of objects, saving each one's active flag, and restores those flags when shown
 * again.
 */
using System;
using UnityEngine;


[Serializable]
public class Elements
{
	public GameObject[] element;
	private bool isShowed = true;
	private bool[] oldState;
	public  void Show (bool state)
	{
		// Calls with the current state are ignored, so a repeated hide cannot overwrite the saved
		// flags.
		if (isShowed != state) {
			if (state == false) {
				oldState = new bool[element.Length];
			}
			for (int i = 0; i < element.Length; i++) { 
				if (state == false) {
					oldState[i] = element [i].activeSelf;
					element [i].SetActive (false);

				} else {
					element [i].SetActive (oldState [i]);
				}
			} 
			isShowed = state;
		}
	}
}
