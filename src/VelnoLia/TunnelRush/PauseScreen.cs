/*
 * A pause menu screen whose open-start hook simply uses the GUIScreen base behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush {
	public class PauseScreen : GUIScreen {
		protected override void OnOpenStarted(TransitionDirection direction){
			base.OnOpenStarted( direction);
		}
	}
}
