/*
 * Drives the player through the tunnel: Update samples steering input, and FixedUpdate ramps speed
 * up, counts down invincibility, rotates the parent body around the tunnel and sphere-casts ahead
 * to collect interactables or resolve obstacle hits. Speed and SteerSpeed come from a ramping
 * modifier, a difficulty- and section-driven multiplier and base values, and both read zero once
 * dead. Reset restarts a run and needs Start to have set playerBody first; ApplyBoost revives
 * after a death. An obstacle hit spends a spare hit, is absorbed by invincibility, or kills the
 * player through GameManager.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
	public class PlayerControl : MonoBehaviour
	{
		public bool isInvincible = false;
		
		[Tooltip("Starting speed of the player")]
        public float baseSpeed = 60.0f;
        public float baseSteerSpeed = 80.0f;
        public float accelTime = 5.0f;

        [Header("Collision")]
        public float collisionRadius = 0.5f;
		private int collisionLayer;
		private Transform playerBody;
		private bool isDead = false;
		private float currentSpeedModifier = 1.0f;
        private float speedMultiplier = 1.0f;
        private bool insideTunnel = true;
		private float invincibilityTimer = 0.0f;
		private int numObtainableCollisions = 0;

        public bool InsideTunnel
        {
            get { return insideTunnel; }
            set { insideTunnel = value; }
        }

        public float Speed
        {
            get
            {
                if (isDead) return 0.0f;
                float result = currentSpeedModifier * speedMultiplier * baseSpeed;
				// Perlin noise sampled along time is remapped toward -1..1 and scaled by 2, so
				// modifier 1, multiplier 1.2 and base 60 give about 72 plus or minus 2.
				float noise = 2f * Mathf.PerlinNoise (Time.time, 0f) - 1f;
				return result + 2f* noise;
            }
        }

        public float SteerSpeed
        {
            get
            {
                if (isDead) return 0.0f;
                return currentSpeedModifier * speedMultiplier * baseSteerSpeed;
            }
        }

        public float SpeedMultiplier
        {
            get { return speedMultiplier; }
            // Capped at 2 but not floored; SectionBreak multiplies it by its increase factor, so
            // repeated increases stop at 2.
            set { speedMultiplier = Mathf.Min(2.0f, value); }
        }

        void Start()
        {
			// Rotation is applied to this parent, so the player, offset from it, swings around the
			// tunnel axis.
			playerBody = transform.parent;
			collisionLayer = LayerMask.NameToLayer("Interactable");
         
        }

		public void Reset()
		{
			isDead = false;
			// From 0.5, FixedUpdate adds deltaTime/accelTime per step, reaching 1 after 2.5
			// seconds with accelTime 5.
			currentSpeedModifier = 0.5f;
            speedMultiplier = 1.0f;
            insideTunnel = true;
			playerBody.rotation = Quaternion.identity;
            // Difficulty 0 maps to 1.0, 1 to 1.2 and any other value to 1.5.
            if (GameManager.Difficulty == 0)
            {
                speedMultiplier = 1.0f;
            }
            else if (GameManager.Difficulty == 1)
            { 
                speedMultiplier = 1.2f;
            }
            else
            { 
                speedMultiplier = 1.5f;
            }
		}
		
		/// <summary>
		/// Clears isDead, restarts at three quarters speed and grants two seconds in which obstacle
		/// hits only shake the camera.
		/// </summary>
		public void ApplyBoost()
		{
			isDead = false;
			currentSpeedModifier = 0.75f;
			invincibilityTimer = 2.0f;
		}

        public enum MobileInputMode
        { 
            Touch,
            Accelerometer,
        }

        [Header("Mobile Options")]
        [Tooltip("What input method to use on mobile devices")]
        public MobileInputMode inputMode = MobileInputMode.Accelerometer;
        [Tooltip("How sensitive the turning is to changes in the device orientation")]
        [Range(1, 15)]
        public float accelerometerSensitivity = 8.0f;

        private float mobileInput()
        {
            if (!Application.isMobilePlatform)
                return Input.GetAxis("Horizontal"); // just return desktop input on non mobile

            // assume we're getting tiltL and tiltR from accelerometer...
            
            if (inputMode == MobileInputMode.Accelerometer)
            {
                // Not clamped: sensitivity 8 with a tilt of 0.25 gives 2, twice the keyboard axis
                // range.
                return accelerometerSensitivity * Input.acceleration.x;
            }
            else
            {
                if (Input.touchCount > 0)
                {
                    // Only the first touch counts: the left half of the screen steers -1 and the
                    // right half +1; with no touch the method returns 0.
                    if (Input.GetTouch(0).position.x < 0.5f * Screen.width)
                        return -1.0f;
                    else
                        return 1.0f;
                }
            }

            return 0f;
        }

        private float horizontal;
        private void Update()
        {
            // Cached here so each FixedUpdate step uses the latest frame's reading.
            horizontal = mobileInput();
        }

        void FixedUpdate()
		{
			if (isDead || GameManager.CurrentState != GameManager.GameState.Playing)
				return;
			
			// increment time (up to accelTime)
			currentSpeedModifier = Mathf.Min(1.0f, currentSpeedModifier + Time.deltaTime / accelTime);
			// decrement invincibility timer
			if (invincibilityTimer > 0)
				invincibilityTimer -= Time.deltaTime;

            // use horizontal axis to turn player zero-g style
			float steer = horizontal * Time.deltaTime;
            // Outside the tunnel SwitchInsideOutside places the player above the parent instead of
            // below, so the same input is mirrored.
            if (!insideTunnel)
                steer = -steer; // reverse controls for when we are the outsde!

            playerBody.Rotate(Vector3.forward, steer * SteerSpeed, Space.Self);

			// check for collisions ahead of time
			float playerStep = 1.25f * Speed * Time.deltaTime;
			RaycastHit hit;
			// The cast starts one radius behind the player and runs playerStep plus two radii,
			// reaching 1.25 steps plus one radius ahead; at speed 60, a 0.02 s step and radius 0.5
			// it spans 2.5 units.
			if (Physics.SphereCast(transform.position - collisionRadius * Vector3.forward, collisionRadius, Vector3.forward, out hit, playerStep + 2*collisionRadius))
			{
                // Interactable-layer hits are collected and never harm the player; any other layer
                // counts as an obstacle.
                if(hit.collider.gameObject.layer == collisionLayer)
				{
					Interactable interactable = hit.collider.gameObject.GetComponentInParent<Interactable>();
					if(interactable != null)
						interactable.OnCollected();
				}
				else
				{
					// A spare hit is spent first: speed drops to 0.3 and two seconds of
					// invincibility follow.
					if(numObtainableCollisions > 0)
					{
						// slow time
						currentSpeedModifier = 0.3f;
						numObtainableCollisions--;
						invincibilityTimer = 2.0f;
						Camera.main.SendMessage("Shake", 0.7f, SendMessageOptions.DontRequireReceiver);
						GameManager.RevealScreen(0.5f);
					}
					else
					{
						// While the timer runs, obstacles only shake the camera and briefly reveal
						// the screen.
						if(invincibilityTimer > 0)
						{
							Camera.main.SendMessage("Shake", 0.2f, SendMessageOptions.DontRequireReceiver);
							GameManager.RevealScreen(0.5f);
						}
                        else
                        {
							// isInvincible prevents death outright; otherwise isDead stops further
							// FixedUpdate work and zeroes Speed and SteerSpeed until Reset or
							// ApplyBoost.
							if(!isInvincible)
							{
								SoundManager.PlayOneShot("Explosion");
								// player dead...
								isDead = true;
								Camera.main.SendMessage("Shake", 0.5f, SendMessageOptions.DontRequireReceiver);
								
								GameManager.RevealScreen(2f);
	
								GameManager.KillPlayer();
							}
                        }
					}
				}
			}
		}
	}
}
