/*
 * Turns horizontal fling gestures into calls to the left or right swipe actions given to the
 * constructor; every other gesture callback does nothing and returns false.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.Base.AndroidUI
{
    public class SwipeGestureListener : Java.Lang.Object, GestureDetector.IOnGestureListener
    {
        #region Global Variables
        private readonly Action SwipeLeft;
        private readonly Action SwipeRight;
        /// <summary>
        /// The thresholds apply to fling travel in pixels and to fling velocity as reported by the
        /// gesture detector.
        /// </summary>
        private const int SWIPE_THRESHOLD = 100;
        private const int SWIPE_VELOCITY_THRESHOLD = 100;
        #endregion

        #region Constructor
        public SwipeGestureListener(Action swipeLeftAction, Action swipeRightAction)
        {
            SwipeLeft = swipeLeftAction;
            SwipeRight = swipeRightAction;
        }
        #endregion

        #region Methods
        public bool OnDown(MotionEvent e)
        {
            return false;
        }

        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            float diffY = e2.GetY() - e1.GetY();
            float diffX = e2.GetX() - e1.GetX();

            // A fling counts as horizontal only when it moved farther sideways than vertically; a
            // tie falls to the vertical branch, which triggers nothing.
            if (Math.Abs(diffX) > Math.Abs(diffY))
            {
                // For example, moving from x 300 to x 150 while y moves 20, with velocityX -800,
                // gives diffX -150; that passes both limits, so SwipeLeft runs.
                if (Math.Abs(diffX) > SWIPE_THRESHOLD && Math.Abs(velocityX) > SWIPE_VELOCITY_THRESHOLD)
                {
                    if (diffX > 0)
                    {
                        // Either action may be null; a missing action is skipped.
                        if (SwipeRight != null)
                        {
                            SwipeRight();
                        }
                    }
                    else
                    {
                        if (SwipeLeft != null)
                        {
                            SwipeLeft();
                        }
                    }
                }
            }
            else
            {
                if (Math.Abs(diffY) > SWIPE_THRESHOLD && Math.Abs(velocityY) > SWIPE_VELOCITY_THRESHOLD)
                {

                }
            }

            // Returns false even after a swipe action has run.
            return false;
        }

        public void OnLongPress(MotionEvent e) { }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return false;
        }

        public void OnShowPress(MotionEvent e) { }

        public bool OnSingleTapUp(MotionEvent e)
        {
            return false;
        }
        #endregion
    }
}
