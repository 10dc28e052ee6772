/*
 * Holds RectTransform references set in the Inspector; Start and Update are empty.
 */
using System;
using UnityEngine;

[Serializable]
public class UploadWindow : MonoBehaviour {
	public RectTransform[] scalableObjects; 
	public void Main(){ 
	}
public void Start(){ }
public void Update(){ }
}
