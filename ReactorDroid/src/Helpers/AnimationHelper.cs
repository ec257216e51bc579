/*
 * View extension helpers for show and hide animations. FadeIn runs a view AlphaAnimation.
 * VisibilityAnimate drives a ViewPropertyAnimator and attaches an AnimateListener, which makes the
 * view Visible when a show starts and sets it Gone when a hide ends. The view therefore stays
 * drawable for the whole animation.
 */
using Android.Animation;
using Android.App;
using Android.Views;
using Android.Views.Animations;
using System;

namespace Reactor.Droid.Helpers
{
    public static class AnimationHelper
    {
        public static void FadeIn(this View v, int duration = 300)
        {
            // Views that are already visible are left alone, so repeated calls do not restart the
            // fade.
            if (v.Visibility != ViewStates.Visible)
            {
                v.ClearAnimation();

                AlphaAnimation animateFadeIn = CreateFadeInAnimation(duration);

                // Visibility is set before the animation starts, because a view that is not
                // visible would not draw the fade.
                v.Visibility = ViewStates.Visible;
                v.StartAnimation(animateFadeIn);
            }
        }

        public static AlphaAnimation CreateFadeInAnimation(int duration = 300)
        {
            // Alpha goes from fully transparent (0) to opaque (1) over duration milliseconds,
            // which defaults to 300.
            return new AlphaAnimation(0f, 1f)
            {
                Duration = duration
            };
        }

        /// <summary>
        /// Only the Visible-to-Gone and Gone-to-Visible transitions animate. Any other pair, such
        /// as Invisible or a request for the current state, does nothing.
        /// </summary>
        public static void VisibilityAnimate(this View v, ViewStates visibility, int height, int duration = 300)
        {
            // The slide distance is 60 scaled pixels. At a ScaledDensity of 2.0 that is 120
            // pixels, so a hide moves the view up 120 pixels while it fades out.
            int distance = (int)(v.Resources.DisplayMetrics.ScaledDensity * 60);

            if (v.Visibility == ViewStates.Visible && visibility == ViewStates.Gone)
            {
                // The view stays Visible while it slides and fades; the listener sets it to Gone
                // only when the animation ends.
                v.Animate().TranslationY(-distance).SetDuration(duration).Alpha(0).SetListener(new AnimateListener(v, false)).Start();
            }
            else if (v.Visibility == ViewStates.Gone && visibility == ViewStates.Visible)
            {
                // The view slides back to translation 0 at full alpha, and the listener makes it
                // Visible as soon as the animation starts.
                v.Animate().TranslationY(0).SetDuration(duration).Alpha(1).SetListener(new AnimateListener(v, true)).Start();
            }
        }

        public class AnimateListener : Java.Lang.Object, Animator.IAnimatorListener
        {
            private readonly View _view;
            private readonly bool _isVisible;

            public AnimateListener(View view, bool isVisible)
            {
                _view = view;
                _isVisible = isVisible;
            }

            public void OnAnimationCancel(Animator animation)
            {
            }

            public void OnAnimationEnd(Animator animation)
            {
                if (!_isVisible)
                {
                    _view.Visibility = ViewStates.Gone;
                }
            }

            public void OnAnimationRepeat(Animator animation)
            {
            }

            public void OnAnimationStart(Animator animation)
            {
                if (_isVisible)
                {
                    _view.Visibility = ViewStates.Visible;
                }
            }
        }
    }
}
