/*
 * Blinks the attached Image as a caret: alpha 0.6 for 0.4 s, then 0 for 0.4 s.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

[Serializable]
public class TextCaret : MonoBehaviour {
	public void Main(){ 
	}
public void Start(){ }
public void Update(){
		float alpha = 0f;
		if (Mathf.PingPong(Time.time * 2f, 0.8f) > 0.4f){
			alpha = 0.6f;
		}
		Color color = base.GetComponent<Image>().color;
		color.a = alpha;
		base.GetComponent<Image>().color = color;

}
}
