/*
 * Component, hidden from the Add Component menu, that stores an array of PolyLassoProfile
 * references.
 */
using UnityEngine;

[AddComponentMenu("")]
public class PolyLassoProfiles : MonoBehaviour {
	public PolyLassoProfile[] polyLassoProfiles;
}
