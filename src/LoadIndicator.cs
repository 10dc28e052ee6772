/*
 * Rocks the attached RectTransform about Z each frame, swinging between 0 and minus angle degrees.
 */
using System;
using UnityEngine;

[Serializable]
public class LoadIndicator : MonoBehaviour {
	public float angle = 45f;
	public float speed = 10f;
	public void Main(){ 
	}
public void Start(){ }
public void Update(){
		// With angle 45 and speed 10 the input grows 450 per second, so each sweep takes 0.1 s.
		float angleZ = -Mathf.PingPong( (Time.time * this.angle) * this.speed , this.angle  );
		Vector3 eulerAngles= base.GetComponent<RectTransform>().localEulerAngles;eulerAngles.z = angleZ;

base.GetComponent<RectTransform>().localEulerAngles = eulerAngles;

}
}
