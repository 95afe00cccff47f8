/*
 * Turns pinch and pan gestures on the container into Scale and Translation changes on its Content.
 * The pinch handler keeps the zoom level in _currentScale between gestures. Both handlers save the
 * final translation into _xOffset and _yOffset when a gesture completes, so the next gesture
 * continues from where the last one ended. Translations are clamped between minus the size's
 * growth and 0, so the content's edges never move inside the container.
 */
using System;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Controls
{
    /// <summary>
    /// Holds one view (its Content) that the user can pinch to zoom (1x to 4x, around the pinch
    /// point) and, once zoomed, pan; zooming back to 1x re-centres it.
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
        private const double MinScale = 1;
        private const double MaxScale = 4;

        /// <summary>
        /// _currentScale carries the zoom from one pinch to the next, while _startScale is the
        /// content's scale when the current pinch began.
        /// </summary>
        private double _currentScale = 1;
        private double _startScale = 1;
        /// <summary>
        /// Translation saved when the last gesture completed; live translation during a gesture is
        /// measured from these.
        /// </summary>
        private double _xOffset;
        private double _yOffset;

        public PinchToZoomContainer()
        {
            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinchGesture);

            var panGesture = new PanGestureRecognizer();
            panGesture.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(panGesture);
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content == null)
            {
                return;
            }

            switch (e.Status)
            {
                case GestureStatus.Started:
                    _startScale = Content.Scale;
                    // With the anchor at the top-left corner, scaling grows the content right and
                    // down, and the translation below pulls the pinch point back under the
                    // fingers.
                    Content.AnchorX = 0;
                    Content.AnchorY = 0;
                    break;
                case GestureStatus.Running:
                    // Each update's e.Scale is a ratio against the previous update, so its excess
                    // over 1 is added step by step, weighted by the start scale; from 2x, an
                    // update of 1.05 adds 0.1.
                    _currentScale = Math.Min(MaxScale, Math.Max(MinScale, _currentScale + (e.Scale - 1) * _startScale));

                    // The pinch point, in the content's own coordinates, stays where it is.
                    double renderedX = Content.X + _xOffset;
                    double deltaX = renderedX / Width;
                    double deltaWidth = Width / (Content.Width * _startScale);
                    // Takes off the content's own offset as a fraction of the container, then
                    // rescales, giving the pinch point as a fraction of the content's unscaled
                    // size.
                    double originX = (e.ScaleOrigin.X - deltaX) * deltaWidth;

                    double renderedY = Content.Y + _yOffset;
                    double deltaY = renderedY / Height;
                    double deltaHeight = Height / (Content.Height * _startScale);
                    double originY = (e.ScaleOrigin.Y - deltaY) * deltaHeight;

                    // Moves by how far the pinch point has grown away from the corner; width 300,
                    // originX 0.5, zoom from 1x to 2x gives 0 - 150 * 1 = -150, inside the clamp
                    // range -300 to 0.
                    double targetX = _xOffset - (originX * Content.Width) * (_currentScale - _startScale);
                    double targetY = _yOffset - (originY * Content.Height) * (_currentScale - _startScale);

                    Content.TranslationX = Clamp(targetX, -Content.Width * (_currentScale - 1), 0);
                    Content.TranslationY = Clamp(targetY, -Content.Height * (_currentScale - 1), 0);
                    Content.Scale = _currentScale;
                    break;
                case GestureStatus.Completed:
                    _xOffset = Content.TranslationX;
                    _yOffset = Content.TranslationY;
                    if (_currentScale <= MinScale)
                    {
                        Reset();
                    }
                    break;
            }
        }

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // At 1x there is nothing hidden to pan to, so drags are ignored.
            if (Content == null || Content.Scale <= MinScale)
            {
                return;
            }

            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // TotalX and TotalY count from the pan's start, so they are added to the saved
                    // offset, not to the current translation.
                    Content.TranslationX = Clamp(_xOffset + e.TotalX, -Content.Width * (Content.Scale - 1), 0);
                    Content.TranslationY = Clamp(_yOffset + e.TotalY, -Content.Height * (Content.Scale - 1), 0);
                    break;
                case GestureStatus.Completed:
                    _xOffset = Content.TranslationX;
                    _yOffset = Content.TranslationY;
                    break;
            }
        }

        private void Reset()
        {
            _currentScale = MinScale;
            _xOffset = 0;
            _yOffset = 0;
            Content.Scale = MinScale;
            Content.TranslationX = 0;
            Content.TranslationY = 0;
        }

        private static double Clamp(double value, double min, double max)
        {
            return Math.Min(Math.Max(value, min), max);
        }
    }
}
