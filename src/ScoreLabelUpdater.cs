/*
 * Shows BrGlobals.bestScore, formatted through Sys.LabelText, whenever it differs from the last
 * value shown.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

[Serializable]
public class ScoreLabelUpdater : MonoBehaviour {
	private int labelScore;
public void Start(){ }
public void Update(){
		if (this.labelScore != BrGlobals.bestScore) {
			this.GetComponent<Text>().text = Sys.LabelText(BrGlobals.bestScore.ToString());
			this.labelScore = BrGlobals.bestScore;
		}
}
}
