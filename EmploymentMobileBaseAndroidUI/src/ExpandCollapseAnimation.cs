/*
 * Animates a view open or shut inside a LinearLayout by sliding its bottom margin between 0 and
 * minus its height, then leaves the view fully shown or gone. The constructor reads the current
 * state once: a view that is not visible will end visible, and a visible one will end gone. The
 * view is made visible at once so it can be seen while it moves. ApplyTransformation changes the
 * shared layout params on every frame and requests a new layout.
 */
using System;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace Employment.Mobile.Base.AndroidUI
{
    public class ExpandCollapseAnimation: Android.Views.Animations.Animation
    {
        #region Global Variables
        View animatedView;
        LinearLayout.LayoutParams animatedViewCurrentLayoutParams;
        bool isAnimationCompleted;
        bool isVisibleOnAnimationCompleted;
        int totalExpandCollapseHeight;
        int startBottomMargin;
        #endregion

        #region Constructor
        public ExpandCollapseAnimation(View animatedView, int animationDuration)
        {
            this.Duration = animationDuration;
            this.animatedView = animatedView;
            // The view must sit in a LinearLayout; with any other kind of layout params this cast
            // throws.
            this.animatedViewCurrentLayoutParams = (LinearLayout.LayoutParams)this.animatedView.LayoutParameters;
            // True means this run expands the view: only a view that starts out not visible ends
            // up shown.
            this.isVisibleOnAnimationCompleted = !(ViewStates.Visible.Equals(this.animatedView.Visibility));
            // A zero bottom margin means the view is fully shown and will collapse by its height;
            // any other margin is brought back to 0.
            this.startBottomMargin = this.animatedViewCurrentLayoutParams.BottomMargin;
            // For example, a shown view 120 px high with margin 0 changes by -120 (from 0 to
            // -120); a hidden one with margin -120 changes by +120 (from -120 to 0).
            this.totalExpandCollapseHeight = this.animatedViewCurrentLayoutParams.BottomMargin.Equals(0) ? 0 - animatedView.Height : 0 - this.startBottomMargin;
            this.animatedView.Visibility = ViewStates.Visible;
        }
        #endregion
        #region Methods
        protected override void ApplyTransformation(float interpolatedTime, Transformation t)
        {
            base.ApplyTransformation(interpolatedTime, t);

            //Animation is running.
            if (interpolatedTime < 1)
            {
                // The margin moves from its starting value in step with time; the final frame
                // sets the exact end value.
                this.animatedViewCurrentLayoutParams.BottomMargin = this.startBottomMargin + Convert.ToInt32(this.totalExpandCollapseHeight * interpolatedTime);
                this.animatedView.RequestLayout();
            }
            else if (!this.isAnimationCompleted)
            {
                // This end step runs once, guarded by isAnimationCompleted, even if more frames
                // arrive at time 1; the end margin uses the view's height at this moment.
                if (this.isVisibleOnAnimationCompleted)
                {
                    this.animatedViewCurrentLayoutParams.BottomMargin = 0;
                }
                else
                {
                    this.animatedViewCurrentLayoutParams.BottomMargin = -this.animatedView.Height;
                    this.animatedView.Visibility = ViewStates.Gone;
                }
                this.animatedView.RequestLayout();
                this.isAnimationCompleted = true;

            }
        }
        #endregion
    }
}
