/*
 * Hidden component bundling a pack name, a texture and an array of sets.
 */
using UnityEngine;

[AddComponentMenu("")]
public class SurforgeContentPack : MonoBehaviour {
	public string packName;
	public Texture texture;
	
	public SurforgeSet[] sets;
}
