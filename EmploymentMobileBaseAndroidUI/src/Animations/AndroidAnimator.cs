/*
 * Starts one-off view animations on a View: a horizontal slide that eases out and an alpha change,
 * each with an optional start delay in milliseconds.
 */
using Android.Views.Animations;
using Android.Views;

namespace Employment.Mobile.Base.AndroidUI.Animations
{
    public static class AndroidAnimator
    {
        public static void TranslateX(View view, long duration, float from, float to, long startOffset = 0)
        {
            // Y stays at 0 at both ends, so only X moves, by pixel offsets relative to the view's
            // laid-out position.
            Animation animation = new TranslateAnimation(from, to, 0, 0);
            animation.Duration = duration;
            animation.Interpolator = new DecelerateInterpolator(1);
            animation.StartOffset = startOffset;
            view.StartAnimation(animation);
            animation = null;
        }

        public static void FadeIn(View view, long duration, float from, float to, long startOffset = 0)
        {
            var animationImage = new AlphaAnimation(from, to);
            animationImage.Duration = duration;
            animationImage.StartOffset = startOffset;
            view.StartAnimation(animationImage);
        }
    }
}
