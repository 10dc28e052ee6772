using UnityEngine;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Main Menu UI segment
	/// </summary>
	public class MainMenu : GUIScreen
	{
		/// <summary>
		/// Called before the screen is opened
		/// </summary>
		public override void OnBeforeOpen()
		{
			// Hook for menu-specific setup.
			base.OnBeforeOpen();
		}

		/// <summary>
		/// MonoBehaviour Update
		/// </summary>
		void Update()
		{
		}
	}
}
