using UnityEngine;

namespace VelnoLia.TunnelRush
{
	public class SectionBreak : Interactable
	{
		[Tooltip("Optional factor to increase the speed by")]
        public float increaseFactor = 1f;
		[Tooltip("Message to display")]
        public string message = string.Empty;
        
        /// <summary>
        /// A section break pauses tunnel generation until collected, so the next section is not
        /// built early.
        /// </summary>
        void Awake()
        {
            if (GameManager.CurrentState == GameManager.GameState.Playing)
            {
                // turn off generation until we are collected, unless we
                // happen to be off because this is a new game starting...
                GameManager.LevelManager.EnableGeneration = false;
            }
        }

        protected override void Apply()
        {
            GameManager.LevelManager.EnableGeneration = true;
            // The factor multiplies the current speed; the player's setter caps the result at 2.
            GameManager.Player.SpeedMultiplier *= increaseFactor;

            if (message != string.Empty)
                GameManager.ShowInfoPopup(message);
        }
	}
}
