/*
 * Shows the end-of-run results: OnBeforeOpen looks up the four labels under Panel, and
 * OnOpenStarted reads distance, record and gem count, computes the score and tweens each label
 * counting up from zero, staggered so they appear one after another, each ending in a brief scale
 * punch. OnBeforeOpen must run before OnOpenStarted, since the tweens write to the label fields.
 */
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
    public class RestartMenu : GUIScreen
    {
        Text distLbl;
        Text recordLbl;
        Text gemsLbl;
        Text scoreLbl;
        
        public override void OnBeforeOpen()
        {
            distLbl = transform.Find("Panel/DistanceMeters").GetComponent<Text>();
            recordLbl = transform.Find("Panel/RecordMeters").GetComponent<Text>();
            gemsLbl = transform.Find("Panel/GemsCount").GetComponent<Text>();
            scoreLbl = transform.Find("Panel/FinalScore").GetComponent<Text>();
        }

        protected override void OnOpenStarted(TransitionDirection direction)
        {
            int dist = (int)GameManager.LevelManager.TotalDistance;
            int record = (int)GameManager.RecordDistance;
            int gems = GameManager.Instance.GemCount;

            // Distance scores 2.5 per metre, truncated, and each gem 1500: 400 m and 3 gems give
            // 1000 + 4500 = 5500.
            int finalScore = (int)(dist * 2.5f) + 1500 * gems;
            
            // Delays of 0.2, 0.5, 0.8 and 1.5 seconds stagger the labels; CeilToInt shows whole
            // numbers as each value climbs.
            SimpleTweener.PropertyTween<float>(() => 0,
                x => distLbl.text = Mathf.CeilToInt(x) + "m", dist, 0.5f).Delay(0.2f)
                .OnCompleted(() => DoPunchScale(distLbl.transform, 1.5f, 0.5f));
            
            SimpleTweener.PropertyTween<float>(() => 0,
                x => recordLbl.text = Mathf.CeilToInt(x) + "m", record, 0.5f).Delay(0.5f)
                .OnCompleted(() => DoPunchScale(recordLbl.transform, 1.5f, 0.5f));

            SimpleTweener.PropertyTween<float>(() => 0,
                x => gemsLbl.text = Mathf.CeilToInt(x).ToString(), gems, 0.5f).Delay(0.8f)
                .OnCompleted(() => DoPunchScale(gemsLbl.transform, 1.5f, 0.5f));

            SimpleTweener.PropertyTween<float>(() => 0,
                x => scoreLbl.text = Mathf.CeilToInt(x).ToString(), finalScore, 1f).Delay(1.5f)
                .OnCompleted(() => DoPunchScale(scoreLbl.transform, 1.5f, 0.8f));
        }

        void DoPunchScale(Transform item, float baseScale, float animLen)
        {
            // Tweens the current scale toward baseScale times itself along the EaseKick curve.
            SimpleTweener.PropertyTween(() => item.localScale,
                x => item.localScale = x, baseScale * item.localScale, animLen)
                .Ease(Easing.EaseKick);
        }
    }
}
