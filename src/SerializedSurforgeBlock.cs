/*
 * ScriptableObject form of block state, adding a MonoBehaviour reference and a wasCover flag.
 */
using UnityEngine;


public class SerializedSurforgeBlock : ScriptableObject {
	public bool isActive;
	public byte blockType;
	public byte rotation;
	public string linkType; 
	public bool neverGlueTo;
	public MonoBehaviour sCluster;
	public bool wasCover;
}
