/*
 * Static entry points that route rewarded and interstitial ad requests to the shared AdmobScript
 * instance and do nothing when it does not exist. Each rewarded request first installs fresh
 * reward and close handlers on the instance, then calls _ShowVideoOrAd. The handlers turn the
 * SDK's separate reward and close events into one OnCloseAdCallback result.
 * ShowRewardedAdWithFallback uses the interstitial chance to decide between a rewarded ad now and
 * a delayed ShowAd.
 */
using UnityEngine;

public partial class AdmobScript
{
    public static void ShowRewardedAd(OnCloseAdCallback closeCallback)
    {
        if (Instance != null && Instance.IsAdReady())
        {
            // Captured by both lambdas: OnRewarded sets it, and OnRewardedClosed later passes it
            // on, so the callback gets false if the video closes before a reward.
            bool bReward = false;
            Instance.onRewardFunc = delegate () {
                bReward = true;
            };
            Instance.onCloseFunc = () =>
            {
                if (closeCallback != null)
                {
                    closeCallback(bReward);
                }
            };

            // The Unity rewarded path in _ShowUnityRewardedVideo reports through this field with
            // its own show-success flag instead of the reward flag.
            Instance.closeCallback = (bSuccess) =>
            {
                if (closeCallback != null)
                {
                    closeCallback(bSuccess);
                }
            };

            Instance._ShowVideoOrAd();
        }
        else
        {
            // With no instance or no ready video, the caller's callback is never invoked; only the
            // bubble message appears.
            BubbleInfoUGUI.CreateCustomBubble("VIDEO IS NOT READY!");
        }
    }

    public static void ShowAdAfterDelay(float time)
    {
        if (Instance != null)
        {
            Instance.DelayedShowAd(time);
        }
    }

    public static void CountAndPrepareAd(int switchCount)
    {
        // Calls after the threshold trigger preparation, for example with switchCount 3 the fourth
        // call resets the counter and calls PrepareAd.
        ++interSwitchCount;
        if (interSwitchCount > switchCount)
        {
            interSwitchCount = 0;
            if (Instance != null)
            {
                Instance.PrepareAd();
            }
        }
    }

    public static bool IsAnyAdReady()
    {
        if (Instance != null)
        {
            return Instance.IsAdReady();
        }

        return false;
    }

    public static void ShowRewardedAdWithFallback(float time, OnCloseAdCallback closeCallback = null)
    {
        if (Instance != null && Instance.IsAdReady())
        {
            // Random.Range(0, 100) yields 0..99; with the default chance of 85, (int)(85*0.6f) is
            // 51, so 52 of 100 rolls pick the rewarded ad.
            bool bReplace = (Random.Range(0, 100) <= (int)(localAdInterChance*0.6f));

            if (bReplace)
            {
                // The no-op handlers replace any left by an earlier request, so they cannot fire
                // for this ad.
                if (closeCallback == null)
                {
                    Instance.onRewardFunc = delegate () {
                    };
                    Instance.onCloseFunc = () =>
                    {
                    };
                }
                else
                {
                    bool bReward = false;
                    Instance.onRewardFunc = delegate () {
                        bReward = true;
                    };
                    Instance.onCloseFunc = () =>
                    {
                        if (closeCallback != null)
                        {
                            closeCallback(bReward);
                        }
                    };
                }

                Instance.closeCallback = (bSuccess) =>
                {
                    if (closeCallback != null)
                    {
                        closeCallback(bSuccess);
                    }
                };

                Instance._ShowVideoOrAd();
            }
            else
            {
                // A lost roll, or no instance or ready video, schedules ShowAd after the given
                // seconds instead.
                ShowAdAfterDelay(time);
            }
        }
        else
        {
            ShowAdAfterDelay(time);
        }
    }
}
