/*
 * Offers a timed revive: opening resets the countdown, and while the screen is transitioning
 * Update drains it with unscaled time and opens RestartMenu once it runs out.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
    public class ReviveScreen : GUIScreen
    {
        public Transform countdownImage;

        public float reviveTime = 3f;
        float reviveTimer;

        protected override void OnOpenStarted(TransitionDirection direction)
        {
            base.OnOpenStarted(direction);

            reviveTimer = reviveTime;
        }

        void Update()
        {
            if (IsTransitioning)
            {
                reviveTimer -= Time.unscaledDeltaTime;
                // The bar's x scale is the fraction left, so 1.5 of 3 seconds gives 0.5; Clamp01
                // holds it at 0 after expiry.
                countdownImage.transform.localScale =
                    new Vector3(Mathf.Clamp01(reviveTimer / reviveTime), 1f, 1f);

                if (reviveTimer < 0f)
                    DontRevive();
            }
        }

        public void DontRevive()
        {
            MenuControl.OpenMenu("RestartMenu", null);
        }
    }
}
