/*
 * Animates one UI element onto and off a menu screen by tweening its alpha, scale, anchored
 * position or X rotation with SimpleTweener. PlayIn and PlayOut are the entry points. On the first
 * call to either, the element's resting position, scale, colour and alpha are captured and the
 * slide targets are computed. Each call then runs AnimateIn or AnimateOut according to the
 * transition direction, so going back replays an animation in reverse. Both animation methods
 * cancel the running transition and fade tweens before starting new ones. The callback runs when
 * the tween that carries it completes, runs at once for None, and is dropped when dontWaitForItem
 * is set.
 */
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.SimpleTween;
using UnityEngine.EventSystems;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Class for performing simple transition animations on menu items
    /// </summary>
    public class GUIItem : MonoBehaviour, ISubmitHandler, IMoveHandler
    {

        //type of anim to perform
        public enum AnimType
        {
            None,
            Fade,
            Scale,
            ScaleFade,
            /// <summary>
            /// SlideScreen members move the element just past the canvas edge, while SlideFade
            /// members move it only 100 units from its resting place and fade it at the same time.
            /// </summary>
            SlideScreenLeft,
            SlideScreenRight,
            SlideScreenTop,
            SlideScreenBottom,
            SlideFadeLeft,
            SlideFadeRight,
            SlideFadeTop,
            SlideFadeBottom,
            /// <summary>
            /// RotateX tweens the X Euler angle between 90 degrees and 0, with no fade.
            /// </summary>
            RotateX
        }

        //For forward transition
        [Header("Forward Transition")]
        public AnimType inAnim = AnimType.Fade;
        /// <summary>
        /// Used as-is for forward transitions; GetEasing inverts it when the in animation is
        /// reversed on the way back.
        /// </summary>
        public Easing easingIn;
        /// <summary>
        /// Applies only to forward transitions, because PlayIn passes a delay of 0 when reversing
        /// the in animation.
        /// </summary>
        public float delayIn = 0;
        public float animTimeIn = 0.4f;


        //Out transition
        [Header("Out Transition")]
        public AnimType outAnim = AnimType.Fade;
        public Easing easingOut;
        /// <summary>
        /// Unlike delayIn, this delay is used in both directions.
        /// </summary>
        public float delayOut = 0;
        public float animTimeOut = 0.4f;

        //Events
        [Header("Events")]
        public bool passThroughCancelEvent = true;
        /// <summary>
        /// When true, PlayIn and PlayOut discard the callback, so the caller is never notified when
        /// this item finishes.
        /// </summary>
        public bool dontWaitForItem = false;

        //Private variables
        private RectTransform rt;
        private CanvasRenderer canvasRenderer;
        private Image image;
        private Text text;
        private CanvasGroup canvasGroup;
        /// <summary>
        /// Carries the position, scale or rotation tween; fadeTween carries alpha. Both are
        /// cancelled at the start of every AnimateIn and AnimateOut call.
        /// </summary>
        private Tween transitionTween;
        private Tween fadeTween;
        /// <summary>
        /// Resting state captured once in CreateVariables; every in animation ends back at these
        /// values.
        /// </summary>
        private Vector2 startPos;
        private Vector3 startScale;
        /// <summary>
        /// Off-screen or offset positions from GetSlidePos, used as the start of the in slide and
        /// the end of the out slide.
        /// </summary>
        private Vector2 animInPos;
        private Vector2 animOutPos;
        private float startAlpha;
        /// <summary>
        /// Its alpha is overwritten by each SetAlpha call, while its RGB stays as captured and
        /// serves as the Lerp target when fadeColour is set.
        /// </summary>
        private Color startColour;
        /// <summary>
        /// Guards CreateVariables so the resting state is read only once.
        /// </summary>
        private bool variablesCreated;

        /// <summary>
        /// When true, SetAlpha also blends the Image or Text RGB from black at alpha 0 up to
        /// startColour at alpha 1.
        /// </summary>
        public bool fadeColour = false;

        /// <summary>
        /// Create the variables for the animations.
        /// Only call if not variablesCreated
        /// </summary>
        void CreateVariables()
        {
            //Get fade components
            rt = GetComponent<RectTransform>();
            // Any of these may be null; SetAlpha and GetStartAlpha use the first one present in
            // the order CanvasGroup, Image, Text, CanvasRenderer.
            canvasRenderer = GetComponent<CanvasRenderer>();
            image = GetComponent<Image>();
            text = GetComponent<Text>();
            canvasGroup = GetComponent<CanvasGroup>();

            //Store variables
            startPos = rt.anchoredPosition;
            startScale = transform.localScale;

            // With neither component present, if either direction uses Fade, both animations
            // become None, so later Play calls just invoke the callback at once.
            if (canvasRenderer == null && canvasGroup == null)
            {
                if (inAnim == AnimType.Fade || outAnim == AnimType.Fade)
                {
                    Debug.LogError("Cannot fade menu item without a CanvasRenderer or CanvasGroup component");

                    outAnim = AnimType.None;
                    inAnim = outAnim;
                }
            }

            // Colour source priority is Image, then Text, then plain white.
            if (image != null)
            {
                startColour = image.color;
            }
            else if (text != null)
            {
                startColour = text.color;
            }
            else
            {
                startColour = Color.white;
            }

            startAlpha = GetStartAlpha();

            //Get canvas rect
            Rect screenRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>().rect;

            //Create position vectors
            animInPos = GetSlidePos(inAnim, screenRect, rt);
            animOutPos = GetSlidePos(outAnim, screenRect, rt);

            //We've created the variables
            variablesCreated = true;
        }

        /// <summary>
        /// Gets the slide position from animation type and rect
        /// </summary>
        Vector2 GetSlidePos(AnimType anim, Rect screenRect, RectTransform rt)
        {
            // Worked example for SlideScreenLeft: a 1920-wide canvas with a centred pivot has
            // rect.min.x = -960, and an element 200 wide gives x = -960 - 100 = -1060. The
            // half-width offset places the element's centre half its own width beyond the edge,
            // and y is kept.
            switch (anim)
            {
                case AnimType.SlideScreenLeft:
                    return new Vector2(screenRect.min.x - 0.5f * rt.rect.width, rt.anchoredPosition.y);

                case AnimType.SlideScreenRight:
                    return new Vector2(screenRect.max.x + 0.5f * rt.rect.width, rt.anchoredPosition.y);

                case AnimType.SlideScreenTop:
                    return new Vector2(rt.anchoredPosition.x, screenRect.max.y + 0.5f * rt.rect.height);

                case AnimType.SlideScreenBottom:
                    return new Vector2(rt.anchoredPosition.x, screenRect.min.y - 0.5f * rt.rect.height);

                // A SlideFade offset is always 100 units from the current anchored position; for
                // example, (50, 0) gives (-50, 0) for Left.
                case AnimType.SlideFadeLeft:
                    return new Vector2(rt.anchoredPosition.x - 100, rt.anchoredPosition.y);

                case AnimType.SlideFadeRight:
                    return new Vector2(rt.anchoredPosition.x + 100, rt.anchoredPosition.y);

                case AnimType.SlideFadeTop:
                    return new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y + 100);

                case AnimType.SlideFadeBottom:
                    return new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y - 100);

                // Non-slide types get zero, and AnimateIn and AnimateOut never read outPos for
                // those types.
                default:
                    return Vector3.zero;
            }
        }

        /// <summary>
        /// Return the easing type for the transition direction
        /// </summary>
        Easing GetEasing(Easing easing, TransitionDirection transitionDir)
        {
            //If we're going forward in the menu chain, return the normal easing.
            //Otherwise return the inverted easing
            if (transitionDir == TransitionDirection.Forward)
            {
                // Forward transitions keep the configured easing.
                return easing;
            }

            //Invert easing
            switch (easing)
            {
                case Easing.EaseIn:
                    return Easing.EaseOut;

                case Easing.EaseOut:
                    return Easing.EaseIn;

                case Easing.EaseInBack:
                    return Easing.EaseOutBack;

                case Easing.EaseOutBack:
                    return Easing.EaseInBack;
            }

            //Unkown easing type, just return normal
            return easing;
        }

        /// <summary>
        /// Sets the canvas renderer alpha/color of all the components we have
        /// </summary>
        void SetAlpha(float alpha)
        {
            //Set start variables
            startColour.a = alpha;

            // Only the first component present in the order CanvasGroup, Image, Text,
            // CanvasRenderer is written; nothing changes if none exist.
            if (canvasGroup != null)
            {
                canvasGroup.alpha = alpha;
            }
            else if (image != null)
            {
                // Worked example: with fadeColour set, startColour (1, 0.5, 0) and alpha 0.5
                // produce RGB (0.5, 0.25, 0) with a = 0.5; without fadeColour, only the alpha
                // changes.
                Color tempColour = fadeColour ? Color.Lerp(Color.black, startColour, alpha) : startColour;
                tempColour.a = alpha;

                image.color = tempColour;
            }
            else if (text != null)
            {
                Color tempColour = fadeColour ? Color.Lerp(Color.black, startColour, alpha) : startColour;
                tempColour.a = alpha;

                text.color = tempColour;
            }
            else if (canvasRenderer != null)
            {
                canvasRenderer.SetAlpha(alpha);
            }
        }

        /// <summary>
        /// Update start alpha
        /// </summary>
        float GetStartAlpha()
        {
            // Reads the alpha in the same priority order as SetAlpha. It serves both to capture
            // startAlpha and as the getter the fade tweens use for their current value.
            if (canvasGroup != null)
            {
                return canvasGroup.alpha;
            }
            else if (image != null)
            {
                return image.color.a;
            }
            else if (text != null)
            {
                return text.color.a;
            }
            else if (canvasRenderer != null)
            {
                return canvasRenderer.GetAlpha();
            }

            // Reached only when none of the four components exist.
            return 1;
        }

        /// <summary>
        /// Animates an object to the start
        /// </summary>
        void AnimateIn(AnimType animType, float transitionTime, float delay, Easing easing, Vector2 outPos, Callback callback)
        {
            if(this.name == "SettingsButton")
            {
                Debug.Log("Animate In");
            }
            //Stop current transitions (so we can't animate in and out at the same time)
            SimpleTweener.Cancel(transitionTween);
            SimpleTweener.Cancel(fadeTween);

            //Clear tweens
            fadeTween = null;
            transitionTween = null;

            //No animation
            if (animType == AnimType.None)
            {
                if (callback != null)
                    callback();

                return;
            }

            //Detect if we are fading at all
            bool fading = animType == AnimType.Fade || animType == AnimType.ScaleFade || animType == AnimType.SlideFadeLeft ||
                          animType == AnimType.SlideFadeRight || animType == AnimType.SlideFadeTop || animType == AnimType.SlideFadeBottom;

            if (fading)
            {
                //Set position and scale
                rt.anchoredPosition = startPos;
                transform.localScale = startScale;

                //Set starting alpha
                SetAlpha(0);

                //Create fade tween
                fadeTween = SimpleTweener.PropertyTween<float>(() => GetStartAlpha(),
                                                                                 x => SetAlpha(x),
                                                                                 startAlpha,
                                                                                 transitionTime)
                                                                      .Delay(delay)
                                                                      .Ease(easing);
                //Callback on complete
                if (animType == AnimType.Fade)
                {
                    fadeTween.OnCompleted(callback);
                }
            }
            else
            {
                // Non-fading types restore the resting alpha at once, for example after an earlier
                // fade-out left the element at 0.
                SetAlpha(startAlpha);
            }

            //Scale in
            if (animType == AnimType.Scale || animType == AnimType.ScaleFade)
            {
                rt.anchoredPosition = startPos;
                // Scale grows from zero back to startScale.
                transform.localScale = Vector3.zero;

                transitionTween = SimpleTweener.PropertyTween<Vector3>(() => transform.localScale,
                                                                                            x => transform.localScale = x,
                                                                                            startScale,
                                                                                            transitionTime)
                                                                                 .Delay(delay)
                                                                                 .Ease(easing).OnCompleted(callback);
            }
            //Slides in
            else if (animType == AnimType.SlideScreenLeft || animType == AnimType.SlideScreenRight ||
                     animType == AnimType.SlideScreenTop ||  animType == AnimType.SlideScreenBottom ||
                     animType == AnimType.SlideFadeLeft ||   animType == AnimType.SlideFadeRight||
                     animType == AnimType.SlideFadeTop || animType == AnimType.SlideFadeBottom)
            {
                // The slide starts from the precomputed outPos and ends at startPos; SlideFade
                // types also fade in through fadeTween.
                rt.anchoredPosition = outPos;
                transform.localScale = startScale;

                transitionTween = SimpleTweener.PropertyTween<Vector2>(() => rt.anchoredPosition,
                                                                                 x => rt.anchoredPosition = x,
                                                                                 startPos,
                                                                                 transitionTime)
                                                                      .Delay(delay)
                                                                      .Ease(easing).OnCompleted(callback);
            }
            else if (animType == AnimType.RotateX)
            {
                // The getter returns a constant 90, so the tween always runs from 90 down to 0
                // whatever the current angle.
                transform.localEulerAngles = 90 * Vector3.right;

                transitionTween = SimpleTweener.PropertyTween<float>(() => 90,
                                                                                x => transform.localEulerAngles = x * Vector3.right,
                                                                                0,
                                                                                transitionTime)
                                                                     .Delay(delay)
                                                                     .Ease(easing).OnCompleted(callback);
            }
        }

        /// <summary>
        /// Animate the button out
        /// </summary>
        void AnimateOut(AnimType animType, float transitionTime, float delay, Easing easing, Vector2 outPos, Callback callback)
        {
            // Unlike AnimateIn, nothing is reset here, so each out tween starts from the element's
            // current alpha, scale, position or angle.
            SimpleTweener.Cancel(transitionTween);
            SimpleTweener.Cancel(fadeTween);

            //Clear tweens
            fadeTween = null;
            transitionTween = null;

            //No animation
            if (animType == AnimType.None)
            {
                if (callback != null)
                    callback();
                
                return;
            }

            //Detect if we are fading at all
            bool fading = animType == AnimType.Fade || animType == AnimType.ScaleFade || animType == AnimType.SlideFadeLeft ||
                          animType == AnimType.SlideFadeRight || animType == AnimType.SlideFadeTop || animType == AnimType.SlideFadeBottom;

            if (fading)
            {
                //Create fade tween
                fadeTween = SimpleTweener.PropertyTween<float>(() => GetStartAlpha(),
                                                                          x => SetAlpha(x),
                                                                          0, 
                                                                          transitionTime)
                                                                          .Delay(delay)
                                                                          .Ease(easing);
                //Callback on complete
                if (animType == AnimType.Fade)
                {
                    fadeTween.OnCompleted(callback);
                }
            }

            //Scale out
            if (animType == AnimType.Scale || animType == AnimType.ScaleFade)
            {
                // Shrinks from the current scale down to zero.
                transitionTween = SimpleTweener.PropertyTween<Vector3>(() => transform.localScale,
                                                                                      x => transform.localScale = x,
                                                                                       Vector3.zero,
                                                                                       transitionTime).Delay(delay)
                                                                                                      .Ease(easing).OnCompleted(callback);
            } 
            //Slide out
            else if (animType == AnimType.SlideScreenLeft || animType == AnimType.SlideScreenRight ||
                     animType == AnimType.SlideScreenTop || animType == AnimType.SlideScreenBottom ||
                     animType == AnimType.SlideFadeLeft || animType == AnimType.SlideFadeRight ||
                     animType == AnimType.SlideFadeTop || animType == AnimType.SlideFadeBottom)
            {
                // Slides from the current position out to outPos.
                transitionTween = SimpleTweener.PropertyTween<Vector2>(() => rt.anchoredPosition,
                                                                                 x => rt.anchoredPosition = x,
                                                                                 outPos,
                                                                                 transitionTime)
                                                                      .Delay(delay)
                                                                      .Ease(easing).OnCompleted(callback);
            }
            else if (animType == AnimType.RotateX)
            {
                // Rotates from the current X angle up to 90 degrees.
                transitionTween = SimpleTweener.PropertyTween<float>(() => transform.localEulerAngles.x,
                                                                                x => transform.localEulerAngles = x * Vector3.right,
                                                                                90,
                                                                                transitionTime)
                                                                      .Delay(delay)
                                                                      .Ease(easing).OnCompleted(callback);
            }
        }

        /// <summary>
        /// Animate button into screen
        /// </summary>
        public void PlayIn(Callback callback, TransitionDirection transitionDir)
        {
            //Create variables if we haven't already
            if (!variablesCreated)
            {
                // Lazy setup on first use, which captures the resting state from the layout at
                // this moment.
                CreateVariables();
            }

            //Don't wait for this item if dontWaitForItem is true
            if (dontWaitForItem)
            {
                // Clearing the callback means none of the tweens report completion for this item.
                callback = null;
            }

            //Animate in from initial pos
            if (transitionDir == TransitionDirection.Forward)
            {
                // A forward transition plays the in animation from animInPos back to rest, using
                // delayIn.
                AnimateIn(inAnim, animTimeIn, delayIn, GetEasing(easingIn, transitionDir), animInPos, callback);
            }
            //We're going back. Reverse the in transition animation
            else
            {
                // Going back, the in animation is reversed by running AnimateOut with the in
                // settings: no delay, inverted easing, and a slide back to animInPos.
                AnimateOut(inAnim, animTimeIn, 0, GetEasing(easingIn, transitionDir), animInPos, callback);
            }

        }

        /// <summary>
        /// Animate button out of screen
        /// </summary>
        public void PlayOut(Callback callback, TransitionDirection transitionDir)
        {
            //Create variables if we haven't already
            if (!variablesCreated)
            {
                CreateVariables();
            }

            //Don't wait for this item if dontWaitForItem is true
            if(dontWaitForItem)
            {
                callback = null;
            }

            // A forward transition plays the out animation toward animOutPos.
            if(transitionDir == TransitionDirection.Forward)
            {
                //Animate out from initial pos
                AnimateOut(outAnim, animTimeOut, delayOut, GetEasing(easingOut, transitionDir), animOutPos, callback);
            }
            //We're going to a previous window
            else
            {
                //Reverse the out transition
                AnimateIn(outAnim, animTimeOut, delayOut, GetEasing(easingOut, transitionDir), animOutPos, callback);
            }

        }

        //Overrides
        public void OnSubmit(BaseEventData eventData)
        {
        }

        public void OnMove(AxisEventData eventData)
        {
        }

    }
}
