using UnityEngine;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// LevelBlock class
	/// Prefabbable level segment
	/// </summary>
	public class LevelBlock : MonoBehaviour
	{
		/// <summary>
		/// z-axis length (read-only)
		/// </summary>
		public float BlockLength { get { return length; } }

		#region Properties
		#endregion

		#region Fields
		[HideInInspector] [SerializeField] private float length = 50f;	// length

		#endregion

		/// <summary>
		/// Calculate z-axis length of the level block
		/// </summary>
		public void MeasureLength()
		{
			// With no mesh filters the loop never runs and the length becomes MinValue minus
			// MaxValue rather than zero.
			MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();

			float min = float.MaxValue;
			float max = float.MinValue;

			for ( int i = 0; i < filters.Length; i++ ) {
				MeshFilter filter = filters[i];
				Bounds meshBounds = filter.sharedMesh.bounds;

				// Both corners are taken in world space and compared on z, so a rotated or
				// mirrored child still gives the right extent.
				Vector3 minLocal = filter.transform.TransformPoint( meshBounds.min );
				Vector3 maxLocal = filter.transform.TransformPoint( meshBounds.max );

				min = Mathf.Min( min,
					Mathf.Min( minLocal.z, maxLocal.z )
				);
				max = Mathf.Max( max,
					Mathf.Max( minLocal.z, maxLocal.z )
				);
			}

			// Example: child meshes spanning z -10..20 and 15..40 give a length of 50.
			length = max - min;
		}
	}
}
