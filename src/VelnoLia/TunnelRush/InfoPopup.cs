using UnityEngine;
using UnityEngine.UI;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Pop up UI panel that indicates some generic piece of data
	/// </summary>
	public class InfoPopup : MonoBehaviour
	{
		/// <summary>
		/// Alpha starts at 0 in Start, so the popup stays invisible until ShowMessage runs.
		/// </summary>
		private CanvasGroup fadeGroup;				// Canvas group of the popup to handle fading
		private Text textComponent;					// Text child component to change
		private Tween fadeTween = null;				// Fade tween
		private Tween rotationTween = null;			// Rotation tween
		private bool currentlyRunning = false;		// Is the popup currently being used

		/// <summary>
		/// MonoBehaviour Initialisation
		/// </summary>
		private void Start()
		{
			fadeGroup = GetComponent<CanvasGroup>();
			textComponent = GetComponentInChildren<Text>();

			fadeGroup.alpha = 0f;
		}

		/// <summary>
		/// Showpopup animation
		/// </summary>
		/// <param name="duration">How long the popup is visible for</param>
		/// <param name="fadeTime">How long it takes to fade in and out</param>
		private void showPopup( float duration, float fadeTime )
		{
			// A second call while a popup is showing restarts the animation from the current alpha
			// instead of stacking tweens.
			if ( currentlyRunning ) {
				// If the popup is running then we want to cancel the animations
				SimpleTweener.Cancel( fadeTween );
				SimpleTweener.Cancel( rotationTween );
			}
			currentlyRunning = true;

			// Animation setters/getters
			Getter<float> AlphaGetter = delegate { return fadeGroup.alpha; };
			Setter<float> AlphaSetter = delegate( float x ) { fadeGroup.alpha = x; };

			// Fade tween
			// Maintains a reference to the current fade tween so it can be cancelled if necessary
			fadeTween = SimpleTweener.PropertyTween(
				AlphaGetter, AlphaSetter,
				1f, fadeTime
			).OnCompleted( delegate {
				// The fade-out replaces the stored fade tween, so a later cancel stops whichever
				// half is running.
				fadeTween = SimpleTweener.PropertyTween(
					AlphaGetter, AlphaSetter,
					0f, fadeTime
				).Delay( duration )
					.OnCompleted( delegate { currentlyRunning = false; } );
			});

			// Rotation tween
			RectTransform rect = GetComponent<RectTransform>();
			Getter<float> XRotGetter = delegate {
				return rect.localEulerAngles.x;
			};
			Setter<float> XRotSetter = delegate( float x ) {
				rect.localEulerAngles = new Vector3( x, 0f, 0f );
			};
			// The getter always returns -90, so each show starts the flip from edge-on no matter
			// where a cancelled rotation stopped.
			rotationTween = SimpleTweener.PropertyTween(
				delegate { return -90f; },
				XRotSetter,
				0f, // Target x rotation is 0 (main world space rotation)
				fadeTime
			).Ease( Easing.EaseLinear )
				.OnCompleted( delegate {
				// The flip back to -90 is delayed by the same duration as the fade-out, so both
				// halves end together.
				rotationTween = SimpleTweener.PropertyTween(
					XRotGetter,
					XRotSetter,
					-90f,
					fadeTime
				).Ease( Easing.EaseLinear )
					.Delay( duration );
			});
		}

		/// <summary>
		/// Sets the popup text then calls showPopup
		/// </summary>
		/// <param name="text">Text to show</param>
		/// <param name="duration">How long the popup is visible for</param>
		/// <param name="fadeTime">How long it takes to fade in and out</param>
		public void ShowMessage( string text, float duration, float fadeTime )
		{
			// The text is set before the animation restarts, so an interrupted popup shows the new
			// message straight away.
			textComponent.text = text;
			showPopup( duration, fadeTime );
		}
	}
}
