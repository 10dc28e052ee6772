/*
 * Component, hidden from the Add Component menu, keeping a list of Material presets.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("")]
public class SurforgeComposerPresets : MonoBehaviour {
	public List<Material> presets;
}
