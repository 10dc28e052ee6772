using UnityEngine;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Interactable object abstract base class
	/// </summary>
	public abstract class Interactable : MonoBehaviour
	{
		/// <summary>
		/// Apply interaction
		/// </summary>
		protected abstract void Apply();

		/// <summary>
		/// Interactable is collected
		/// </summary>
		public void OnCollected()
		{
			// Derived class specific methods
			Apply();

			// Destroy this component
			Destroy( this );
		}
	}
}
