using UnityEngine;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Keeps an object on the bending tunnel path: its z picks the bend offset and its local x and
	/// y stay fixed.
	/// </summary>
	public class PositionInTunnel : MonoBehaviour
	{
		Vector3 basePos;

		// Use this for initialization
		void Awake()
		{
			basePos = transform.localPosition;
			// Z is dropped from the base so only the world z measured each frame sets the depth.
			basePos.z = 0;
		}
		
		// Update is called once per frame
		void Update()
		{
            float z = transform.position.z; // z position moves us in time i.e. our time-step
            Vector3 pos = basePos;
			// Subtracting the camera offset keeps the path relative to the view rather than to the
			// world origin.
			pos += GameManager.LevelManager.GetBendOffset(z) - GameManager.LevelManager.CameraOffset;
			pos.z = z;
			transform.position = pos;
		}
	}
}
