/*
 * Fades a menu in or out through its CanvasGroup and can swing a child named Panel between a
 * 90-degree X tilt and upright over the same duration. Show activates the object before it tweens
 * and selects defaultUIItem. Hide deactivates the object only after its fade ends. Both cancel any
 * running fade and spin first, so overlapping calls don't fight over alpha or rotation. A zero
 * fade applies the end state at once and runs the callback right away.
 */
using UnityEngine;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush {
	[RequireComponent (typeof (CanvasGroup) ) ]
	public class MenuScreen : MonoBehaviour {
		#region declarations
		/// <summary>
		/// this item (if not null) will be set as the focused ui item when this menu screen opens
		/// </summary>
		[Tooltip("this item (if not null) will be set as the focused ui item when this menu screen opens")]
		public GameObject defaultUIItem;

		private CanvasGroup canvasGroup;
		private Transform panel;
		/// <summary>
		/// Kept so that a later Show or Hide can cancel a fade or spin still in progress.
		/// </summary>
		private Tween fadeTween;
		private Tween spinTween;

		public enum TransitionDirection {Forward, Back};
		#endregion

		public CanvasGroup CanvasGroup {
			get { return canvasGroup;}
		}

		protected virtual void Awake() {
			canvasGroup = GetComponent <CanvasGroup>();
			panel = transform.Find ("Panel");

			// Starts fully transparent so that the first Show fades up from zero.
			canvasGroup.alpha = 0f; 
		}

		public virtual void Show(float fade, TransitionDirection direction = TransitionDirection.Forward, Callback callback = null) {
			this.gameObject.SetActive (true);

			SimpleTweener.Cancel(fadeTween);
			SimpleTweener.Cancel(spinTween);
			if (fade == 0f) {
				canvasGroup.alpha = 1f;
				if (panel != null) {
					panel.localEulerAngles = Vector3.zero;
				}
				if (callback != null) {
					callback ();
				}
			} else {
				// The callback is attached to the fade, not the spin, and both use the same
				// duration, so they finish together.
				fadeTween = SimpleTweener.PropertyTween (() => CanvasGroup.alpha, x => CanvasGroup.alpha = x, 1f, fade).OnCompleted(callback).UseRealTime (true);
				if (panel != null) {
					spinTween = SimpleTweener.PropertyTween (()=>new Vector3(90, 0, 0), x => panel.localEulerAngles = x, Vector3.zero, fade ).UseRealTime (true);
				}
			}

			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject (this.defaultUIItem);
		}

		public virtual void Hide(float fade, TransitionDirection direction = TransitionDirection.Back, Callback callback = null) {
			SimpleTweener.Cancel(fadeTween);
			SimpleTweener.Cancel(spinTween);
			if (fade == 0f) {
				canvasGroup.alpha = 0f;
				this.gameObject.SetActive (false);
				if (callback != null) {
					callback ();
				}
			} else {
				fadeTween = SimpleTweener.PropertyTween (()=> CanvasGroup.alpha, x => CanvasGroup.alpha = x, 0f, fade).UseRealTime (true).OnCompleted (() => {
					this.gameObject.SetActive (false);
					if (callback != null)
						callback();
				});
				if (panel != null) {
					spinTween = SimpleTweener.PropertyTween (()=>Vector3.zero, x => panel.localEulerAngles = x, new Vector3(90, 0, 0), fade).UseRealTime (true);
				}
			}
		}
	}
}
