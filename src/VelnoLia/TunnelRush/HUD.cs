/*
 * In-game HUD screen that shows distance and gem count during play, flashes control hints near the
 * start of a run, and briefly scales labels up as feedback. References are looked up by child path
 * in OnBeforeOpen, and Update, OnOpenStarted and the pulse methods rely on them.
 */
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush {
	public class HUD : GUIScreen {
		[Tooltip("Time in seconds to show the Arrow images for at the start")]
		public float showArrowsTime = 2f;

		CanvasGroup canvasGroup;
		Text distText, gemText;
		RectTransform distancePanel, gemPanel;
		CanvasGroup controls;

		public override void OnBeforeOpen ()
		{
			base.OnBeforeOpen ();

			canvasGroup = GetComponent<CanvasGroup>();
			
			distancePanel = transform.Find("DistancePanel").GetComponent<RectTransform>();
			gemPanel = transform.Find("GemPanel").GetComponent<RectTransform>();

			distText = distancePanel.Find("Distance").GetComponent<Text>();
			gemText = gemPanel.Find("GemCount").GetComponent<Text>();
			
			controls = transform.Find("Controls").GetComponent<CanvasGroup>();
		}

		void Update()
		{
			if(GameManager.CurrentState == GameManager.GameState.Playing)
			{
				// The cast truncates, so 123.9 shows as "123m"; text is left unchanged outside
				// Playing.
				distText.text = string.Format("{0}m", (int)GameManager.LevelManager.TotalDistance);
				gemText.text = string.Format("{0}", GameManager.Instance.GemCount);
			}
		}
		
		protected override void OnOpenStarted (TransitionDirection direction)
		{
			if(GameManager.LevelManager.TotalDistance < 50) {
				controls.gameObject.SetActive(true);
                // The getter is a constant, so the fade always starts at alpha 1, waits
                // showArrowsTime, goes to 0 over 1.5 s and then hides the controls.
                SimpleTweener.PropertyTween(() => 1f, (x) => controls.alpha = x, 0, 1.5f).Delay(showArrowsTime)
						.OnCompleted(() => controls.gameObject.SetActive(false));
			}
			else {
				controls.gameObject.SetActive(false);
			}
		}
		
		public void PulseDistance ()
		{
			RectTransform distRect = distText.GetComponent<RectTransform> ();

            SimpleTweener.PropertyTween(() => Vector3.one, (x) => distRect.localScale = x, 1.5f*Vector3.one, 0.5f)
           .Ease(Easing.EaseKick);
		}

		/// <summary>
		/// Kept so a new pickup cancels the previous pulse before starting another on the same
		/// scale.
		/// </summary>
		SimpleTween.Tween tween;
		public void PulseGem ()
		{
			RectTransform gemRect = gemText.GetComponent<RectTransform> ();

            SimpleTweener.Cancel(tween);

            tween = SimpleTweener.PropertyTween(() => Vector3.one, (x) => gemRect.localScale = x, 1.5f*Vector3.one, 0.5f)
            	.Ease(Easing.EaseKick);
		}
	}
}
