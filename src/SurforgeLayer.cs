/*
 * Hidden component grouping scene clusters in a list, with an integer generation counter starting
 * at zero.
 */
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("")]
public class SurforgeLayer : MonoBehaviour {
	public List<SurforgeSceneCluster> sceneClusters = new List<SurforgeSceneCluster>();

	public int generation = 0;
}
