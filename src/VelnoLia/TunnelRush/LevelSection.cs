using UnityEngine;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// LevelSection class
	/// Represents a series of connected level pieces
	/// </summary>
	public class LevelSection : MonoBehaviour
	{
		#region UIVariables
		[Tooltip( "Total number of blocks to generate in this section" )]
		public float sectionLength = 10f;				// How long the section (in number of blocks)
		[Tooltip( "Should the z-rotation of the blocks be randomised?" )]
		public bool randomiseRotation = true;		// Randomise rotation or not? Makes blocks less diverse

		[Tooltip( "Optional texture to override on the main tunnel material" )]
		public Texture2D overrrideTunnelTexture;	// Tunnel texture with which to override in this section

		// Misc
		[Tooltip( "Optional LevelBlock that will always appear first in the section" )]
		public LevelBlock firstBlock;					// Optional first block
		[Tooltip( "Optional LevelBlock that will always appear last in the section" )]
		public LevelBlock lastBlock;					// Optional last block

		[Tooltip( "Array of LevelBlocks to build the section from" )]
		public LevelBlock[] blocks;						// List of loaded blocks


		#endregion

		#region Fields
		private Transform activeBlocks;				// Hierarchy for the blocks currently in action
		private Transform inactiveBlocks;			// Hierarchy with all the loaded blocks

		private int blocksInstantiated;				// How many blocks have been loaded so far

		private string colour = "GridWhite";		// Material colour
		#endregion



		/// <summary>
		/// Builds the block pool of the section
		/// </summary>
		public void BuildSection()
		{
			if ( blocks.Length == 0 ) {
				// 0 base level blocks found in children
				Debug.LogError( "No LevelBlock objects found in section " + gameObject.name );
				// Returning early leaves the pool null, so SpawnBlock on this section would fail.
				return;
			}

			// Instantiate pooling hierarchies
			activeBlocks = new GameObject( "ActiveBlocks" ).transform;
			activeBlocks.SetParent( transform );
			inactiveBlocks = new GameObject( "BlockPool" ).transform;
			// The pool parent is inactive, so pooled blocks never render or update. Spawned copies
			// are activated when reparented.
			inactiveBlocks.gameObject.SetActive( false );
			inactiveBlocks.SetParent( transform );

			// Instantiate first and last if not null
			// Extend section by 1 to offset for their lengths
			if ( firstBlock != null ) {
				loadBlock( firstBlock );
				// Fixed first and last blocks each add one to the count, so the number of random
				// inner blocks stays the same. BuildSection must therefore run only once.
				sectionLength++;
			}
			if ( lastBlock != null ) {
				loadBlock( lastBlock );
				sectionLength++;
			}

			// Instantiate each block
			for ( int i = 0; i < blocks.Length; i++ ) {
				// Child order in the pool is first, last, then regular blocks; SpawnBlock relies
				// on these indices.
				loadBlock( blocks[i] );
			}
		}

		/// <summary>
		/// Instantiates the blocks based on input level block
		/// </summary>
		/// <param name="levelBlock">Level block.</param>
		private void loadBlock( LevelBlock levelBlock )
		{
			LevelBlock levelBlockInstance = Instantiate<LevelBlock>( levelBlock );

			// The length is measured before the pool parent can affect the instance. It is saved
			// into the copy, so clones inherit it.
			levelBlockInstance.MeasureLength();

			MeshFilter[] filters = levelBlockInstance.GetComponentsInChildren<MeshFilter>();
			float extraWidth = 2f * GameManager.LevelManager.BendAmplitude;
			for ( int f = 0; f < filters.Length; f++ ) {
				// The bounds are widened by twice the bend amplitude because the shader moves
				// vertices, and culling would otherwise hide bent geometry.
				Mesh m = filters[f].mesh;
				Bounds b = m.bounds;
				b.Expand( extraWidth );
				m.bounds = b;
			}

			levelBlockInstance.transform.SetParent( inactiveBlocks );
		}

		/// <summary>
		/// Resets the LevelSection to default
		/// </summary>
		public void Reset()
		{
			blocksInstantiated = 0;
		}

		/// <summary>
		/// Alert to being spawned
		/// </summary>
		public void Rewind()
		{
			Reset();
		}

		/// <summary>
		/// Creates a new block for the LevelManager
		/// </summary>
		/// <param name="initialDistance">Initial distance</param>
		public LevelBlock SpawnBlock( float initialDistance )
		{
			int index;

			// The first slot takes the fixed first block.
			if ( blocksInstantiated == 0 && firstBlock != null ) {
				// First block is not null, set it as the first
				index = 0;
			} else if ( blocksInstantiated == sectionLength - 1f && lastBlock != null ) {
				// Last block is not null, set it as the last
				index = 0;
				if ( firstBlock != null )
					index++;
			} else {
				// Pick a random block, if there is a first/last this has to be an inner block
				// The loop will then reset
				int minIndex = 0;
				if ( firstBlock != null )
					minIndex++;
				if ( lastBlock != null )
					minIndex++;

				// The upper bound is exclusive, so every regular block can be chosen; at least one
				// regular block is required.
				index = UnityEngine.Random.Range(
					minIndex,
					inactiveBlocks.childCount
				);
			}

			Transform levelBlockInactive = inactiveBlocks.GetChild( index );

			// Instantiate from inactive into active
			Transform levelBlockTransform = Instantiate<Transform>( levelBlockInactive );
			levelBlockTransform.SetParent( activeBlocks );
			// Blocks are placed at distancePoints so each new one butts against the end of the
			// previous one.
			levelBlockTransform.position = Vector3.forward * initialDistance;

			if ( randomiseRotation )
				levelBlockTransform.localEulerAngles = UnityEngine.Random.Range( 0, 8 ) * 45f * Vector3.forward;

			// Update local stats
			LevelBlock levelBlock = levelBlockTransform.GetComponent<LevelBlock>();
			blocksInstantiated++;

			return levelBlock;
		}

		/// <summary>
		/// Whether this section is complete
		/// </summary>
		public bool IsFinished()
		{
			return blocksInstantiated >= sectionLength;
		}
	}
}
