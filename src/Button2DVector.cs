/*
 * Each frame, even in edit mode, draws a green debug line from this object to its parent.
 */
using System;
using UnityEngine;

[Serializable, ExecuteInEditMode]
public class Button2DVector : MonoBehaviour
{

	public void Main(){
	}
	public void Start ()
	{

	}
	public void Update ()
	{
		Debug.DrawLine (transform.position, transform.parent.position, Color.green, 0.0f);
	}
}
