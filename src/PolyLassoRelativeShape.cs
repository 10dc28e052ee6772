/*
 * Hidden component storing a 2D point array plus one PolyLassoProfile preset.
 */
using UnityEngine;

[AddComponentMenu("")]
public class PolyLassoRelativeShape : MonoBehaviour {
	public Vector2[] relativeShape;
	public PolyLassoProfile relativeShapeProfilePreset;
}
