/*
 * Configures a section when it awakes: tells the camera look-ahead and the player whether they are
 * inside or outside the tunnel, sets the bend amplitude and frequency (50 and 0.5 inside, 70 and
 * 0.7 outside), and moves the player playerRadius below its parent inside or above it outside.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
	public class SwitchInsideOutside : MonoBehaviour
	{
        [Tooltip("should we be inside or outside the tunnel from this point?")]
        public bool insideTunnel = true;
        [Tooltip("Distance the player should be from the centre of the tunnel")]
        public float playerRadius = 8.0f;
		
		// Use this for initialization
		void Awake()
		{
			CameraLookAhead look = Camera.main.GetComponent<CameraLookAhead>();
			if (look != null)
				look.InsideTunnel = insideTunnel;
			
			GameManager.LevelManager.bendAmp = insideTunnel ? 50f : 70f;
			GameManager.LevelManager.bendFreq = insideTunnel ? 0.5f : 0.7f;

			PlayerControl player = GameManager.Player;
			if (player != null)
			{
				// With radius 8 inside this is (0, -8, 0); PlayerControl rotates the parent, so
				// this offset is the orbit radius.
				player.transform.localPosition = playerRadius * (insideTunnel ? Vector3.down : Vector3.up);
                player.InsideTunnel = insideTunnel;
			}
		}
	}
}
