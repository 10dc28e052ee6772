/*
 * Component, hidden from the Add Component menu, holding an array of SurforgeShatter presets.
 */
using UnityEngine;

[AddComponentMenu("")]
public class ShatterPresets : MonoBehaviour {
	public SurforgeShatter[] shatterPresets;
}
