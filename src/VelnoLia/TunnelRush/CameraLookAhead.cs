using UnityEngine;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// On the main camera: aims along the bent tunnel ahead, turns over when the player is outside
	/// the tunnel, and jitters briefly on a Shake message.
	/// </summary>
	public class CameraLookAhead : MonoBehaviour
	{
		[Tooltip("How far down the tunnel the camera looks")]
		public float lookAhead = 40f;
		[Tooltip("Degrees per second the camera rolls when switching sides")]
		public float rollSpeed = 360f;
		[Tooltip("How fast a shake settles, in units per second")]
		public float shakeDecay = 1.5f;

		private bool insideTunnel = true;
		private float roll;
		private float shake;
		private Vector3 basePosition;

		/// <summary>
		/// Upright inside the tunnel, turned over outside.
		/// </summary>
		public bool InsideTunnel
		{
			get { return insideTunnel; }
			set { insideTunnel = value; }
		}

		void Awake()
		{
			basePosition = transform.localPosition;
		}

		/// <summary>
		/// Sent by PlayerControl on crashes; the strongest shake wins and then settles.
		/// </summary>
		public void Shake(float amount)
		{
			shake = Mathf.Max(shake, amount);
		}

		void LateUpdate()
		{
			LevelManager level = GameManager.LevelManager;
			if (level == null)
				return;

			roll = Mathf.MoveTowards(roll, insideTunnel ? 0f : 180f, rollSpeed * Time.deltaTime);
			shake = Mathf.MoveTowards(shake, 0f, shakeDecay * Time.deltaTime);
			transform.localPosition = basePosition + shake * Random.insideUnitSphere;

			Vector3 ahead = level.GetBendOffset(lookAhead) - level.CameraOffset;
			ahead.z = lookAhead;
			transform.rotation = Quaternion.LookRotation(ahead - basePosition, Quaternion.Euler(0f, 0f, roll) * Vector3.up);
		}
	}
}
