/*
 * ScriptableObject holding min and max bounds on X, Y and Z, all defaulting to zero.
 */
using UnityEngine;


public class SurforgeLimits : ScriptableObject {
	
	public float maxX = 0;
	public float minX = 0;
	public float maxY = 0;
	public float minY = 0;
	public float maxZ = 0;
	public float minZ = 0;
}
