using UnityEngine;
using System.Collections.Generic;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Level manager class
	/// Handles all of the level generation and behaviour
	/// </summary>
	public class LevelManager : MonoBehaviour
	{
		#region Variables
		public GameObject gemCollectParticles;		// Gem collection particle system (this is a prefab)

		[Tooltip( "Visible length of the tunnel" )]
		public float tunnelLength = 500f;			// Length of visible tunnel
		[Tooltip( "How 'bendy' is the tunnel" )]
		public float bendFreq = 0.1f;				// How bendy is the tunnel
		[Tooltip( "How large are the bends in the tunnel" )]
		public float bendAmp = 10f;					// Max amplitude of the bend

		#endregion

		private const float bendPeriod = 1000f;		// Period of the bend function

		#region Fields
		private LevelSection[] sections;			// All the level sections of the tunnel
		private List<LevelBlock> activeBlocks;		// Blocks that have been deployed

		private bool enableGeneration = true;		// Generate new blocks?
		#endregion

		#region Properties

		/// <summary>
		/// Total distance covered by the player
		/// </summary>
		public float TotalDistance { get { return totalDistance; } }

		/// <summary>
		/// Maximum amplitude of tunnel bend
		/// </summary>
		public float BendAmplitude { get { return bendAmp; } }

		/// <summary>
		/// Visible length of the tunnel
		/// </summary>
		public float TunnelLength { get { return tunnelLength; } }

		/// <summary>
		/// Gets the current tunnel camera offset
		/// </summary>
		public Vector3 CameraOffset { get { return cameraOffset; } }

		/// <summary>
		/// Toggle to generation of new blocks
		/// </summary>
		public bool EnableGeneration {
			get {
				return enableGeneration;
			}
			set {
				// The setter writes to the static instance while the getter reads this instance;
				// these are the same object only once Start has set manager.
				manager.enableGeneration = value;
			}
		}

		#endregion

		/// <summary>
		/// MonoBehaviour initialisation function
		/// </summary>
		private void Start()
		{
			Debug.Log( "Initialising Level Manager" );

			manager = this;

			// Get instance references
			sections = GetComponentsInChildren<LevelSection>();
			// Player speed drives the scroll outside the menu, so a PlayerControl must exist in
			// the scene before Update runs.
			playerControl = FindObjectOfType<PlayerControl>();

			// Instantiate the list of active blocks
			activeBlocks = new List<LevelBlock>();

			// Build the block pools of each section
			for ( int i = 0; i < sections.Length; i++ )
				sections[i].BuildSection();

			// Setup gameplay appearance
			RenderSettings.fogStartDistance = 0.7f * tunnelLength;
			// Fog ends exactly at the generation horizon, so blocks appear inside fog and never
			// pop in.
			RenderSettings.fogEndDistance = tunnelLength;
			RenderSettings.fog = true;

			enableGeneration = true;
		}

		/// <summary>
		/// Cleanup when the gameplay is finished
		/// </summary>
		private void OnDestroy()
		{
			// Needed so that the bendy behaviour doesn't persist into the editor
			Shader.SetGlobalFloat( "_ZOffset", 0f );
			// Shader globals outlive the scene, so they are put back to neutral values here.
			Shader.SetGlobalFloat( "_Bend", 0f );
			Shader.SetGlobalFloat( "_BendFreq", 1f );
			Shader.SetGlobalVector( "_CameraOffset", Vector3.zero );
		}

		/// <summary>
		/// Resets the level manager to default stats
		/// </summary>
		public void Reset()
		{
			// Reset points
			distancePoints = 0f;
			bendAccum = 0f;
			totalDistance = 0f;

			curSection = 0;
			enableGeneration = true;

			// Starting the counter at twice the gap keeps gems off the first seven blocks of a
			// run.
			gemSetCount = 2 * gemSetBlockGap;

			// Reset level sections
			for ( int i = 0; i < sections.Length; i++ ) {
				sections[i].Reset();
			}

			// Destroy existing blocks
			for ( int i = 0; i < activeBlocks.Count; i++ ) {
				Destroy( activeBlocks[i].gameObject );
			}

			// Free list
			activeBlocks.Clear();
		}

		/// <summary>
		/// Setup the looping level
		/// </summary>
		public void StartNewRun()
		{
			Reset();
			// Section 0 is skipped on a run; sections from index 1 onward form the loop.
			curSection = 1;
			sections[curSection].Rewind();
		}
			
		/// <summary>
		/// Gets the x-y bend offset
		/// </summary>
		/// <param name="z">Position along the tunnel/param>
		/// <returns>Amount of bend at a tunnel position</returns>
		public Vector3 GetBendOffset( float z )
		{
			// Adding bendAccum slides the bend pattern along as the tunnel scrolls. With bendFreq
			// 0.1 the base phase moves by 0.001 per unit of z.
			float f = 0.01f * bendFreq * ( z + bendAccum );

			float t1 = Mathf.Sin( f );
			float t2 = Mathf.Sin( f * 1.77f );
			float t3 = Mathf.Sin( f * 0.57f );
			float t4 = Mathf.Sin( f * 0.31f );

			// Products of sines at unrelated frequencies make the bend look irregular instead of
			// repeating.
			float vx = 1f + ( t3 * ( t1 * t2 ) - t1 * t3 ) + t4;
			float vy = t3 * t2 - t1 * t4;

			return bendAmp * new Vector3( vx, vy, 0f );
		}

		/// <summary>
		/// Gets the bend offset over a range
		/// </summary>
		/// <param name="z">Position along the tunnel/param>
		/// <returns>Amount of bend in the range over the position of distance/param>
		public Vector3 GetCameraOffset( float z )
		{
			Vector3 offsetBase = GetBendOffset( z );
			Vector3 offsetEnd = GetBendOffset( z - bendPeriod );

			// bendAccum wraps at bendPeriod, so blending toward the offset one period back keeps
			// the camera from jumping at the wrap. Example: bendAccum 250 uses a weight of 0.25.
			return Vector3.Lerp( offsetBase, offsetEnd, bendAccum / bendPeriod );
		}

		#region MonoBehaviour
		/// <summary>
		/// Per frame update function
		/// Moves levels blocks down the tunnel, and generate new ones when needed
		/// Update bend and camera offset over time
		/// </summary>
		private void Update()
		{
			float distance;
			// In the menu the tunnel runs at 20 units per second whatever the player's speed.
			if ( GameManager.CurrentState == GameManager.GameState.InMenus ) {
				// Auto-run is slower in the menu
				distance = 20f * Time.deltaTime;
			} else {
				// Move blocks at player's pace
				distance = playerControl.Speed * Time.deltaTime;
			}

			// Move tunnel blocks down the track
			distancePoints -= distance;

			// Move all blocks downwards and check for destroy
			for ( int i = 0; i < activeBlocks.Count; i++ ) {
				LevelBlock block = activeBlocks[i];

				Transform block_transform = block.transform;
				block_transform.Translate( distance * Vector3.back );

				// A block is removed once its whole length is behind the origin.
				if ( block_transform.position.z < -block.BlockLength ) {
					// Exceeded end distance, destroy the block
					activeBlocks.Remove( block );
					Destroy( block.gameObject );
					// Removing shifts later items down one place, so the index steps back to avoid
					// skipping the next block.
					i--;
				}
			}

			// Generate new blocks if within the addition threshold
			while ( enableGeneration && distancePoints < tunnelLength ) {
				// Pick a block and instantiate it
				LevelBlock block = sections[curSection].SpawnBlock( distancePoints );
				activeBlocks.Add( block );


				// Randomly decide whether or not to display gems
				// We can't set it pre-instantiation because the enclosing gameobject
				// will disable all the stuff anyway
				gemSetCount--;
				// Gem sets are hidden after the block is spawned, because the pooled source sits
				// under an inactive parent.
				GemSet[] gemSets = block.GetComponentsInChildren<GemSet>();
				if ( gemSetCount > 0 ) {
					for ( int i = 0; i < gemSets.Length; i++ ) {
						gemSets[i].gameObject.SetActive( false );
					}
				}
				// The countdown only restarts on a block that actually has gem sets, so blocks
				// without gems do not use up the slot.
				if ( gemSetCount <= 0 && gemSets.Length > 0 ) {
					gemSetCount = gemSetBlockGap;
				}

				// Update running point count
				distancePoints += block.BlockLength;

				// Check for end of section
				if ( sections[curSection].IsFinished() ) {
					// Move to next section and remember to alert
					curSection++;
					// Wrapping goes to 1, not 0, so the first section plays only when it is picked
					// explicitly.
					if ( curSection == sections.Length )
						curSection = 1;

					sections[curSection].Rewind();
				}
			}

			// Update scroll/bend offset
			bendAccum += distance;
			// totalDistance is never wrapped and keeps growing for the whole run.
			totalDistance += distance;

			// Reset to prevent overflow
			if ( bendAccum > bendPeriod ) {
				// Subtracting one period instead of zeroing keeps the leftover distance, so the
				// bend phase stays continuous.
				bendAccum -= bendPeriod;
			}

			// Update cameraOffset
			cameraOffset = GetCameraOffset( 0f );

			// Set global shader variables
			// Handles bending level geometry
			Shader.SetGlobalFloat( "_ZOffset", bendAccum );
			Shader.SetGlobalFloat( "_Bend", bendAmp );
			Shader.SetGlobalFloat( "_BendFreq", bendFreq );
			// The shader needs bendPeriod to mirror the wrap blend done in GetCameraOffset.
			Shader.SetGlobalFloat( "_BendPeriod", bendPeriod ); // Have to respecify this because shader properties aren't a gameobject's instance properies
			// Handles bending the camera
			Shader.SetGlobalVector( "_CameraOffset", cameraOffset );
		}
		#endregion

		#region Fields
		private int curSection;				// Current section
		private float distancePoints;		// Used to measure update distance positions
		private float bendAccum;			// Used to keep track of the current bend
		private float totalDistance;		// Total distance moved
		private Vector3 cameraOffset;		// Current camera offset

		private int gemSetCount;			// Used to randomly decide whether or not to display gems
		/// <summary>
		/// A gem set shows at most once every four spawned blocks, counting only blocks that
		/// contain gems.
		/// </summary>
		private int gemSetBlockGap = 4;		// On average how many blocks between gem sets

		private PlayerControl playerControl;	// Reference to the player controller

		/// <summary>
		/// Set in Start and used by the EnableGeneration setter.
		/// </summary>
		private static LevelManager manager;
		#endregion
	}
}
