/*
 * A component whose only method, Start, has an empty body.
 */
using UnityEngine;

public class VkHider : MonoBehaviour {
public void Start(){ }
}
