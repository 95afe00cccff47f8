/*
 * Draws a radial progress gauge on a SkiaSharp canvas: a grey 260-degree background arc, a
 * coloured progress arc and four centred lines of text taken from a ProgressModel.
 * SetProgressModel stores the model, computes its urgency and starts InitiateProgressUpdate. That
 * method turns the model's current and maximum values into a target sweep angle, and
 * AnimateProgress steps the shared progressMeterValue toward it, invalidating the canvas after
 * each step. OnCanvasViewPaintSurface reads progressMeterValue and the model on every redraw. All
 * sizes are reference units that ProgressUtils scales against a 1080 by 632 reference surface.
 */
using System;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.XForms.Models;
using Employment.Mobile.Base.Portable.Helpers;
using Serilog;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
    public class SkiaProgressBar
    {
        /// <summary>
        /// Turns on extra verbose logging in the paint handler, the animation loop and the colour
        /// choice.
        /// </summary>
        public bool LudicriousLogLevel { get; set; }

        private ProgressUtils _progressUtils;
        private SKCanvasView _canvasView;
        private ProgressModel _progressModel;
        /// <summary>
        /// Sweep of the progress arc in degrees, as drawn by the paint handler; the animation
        /// updates it and invalidates the canvas to redraw.
        /// </summary>
        private float progressMeterValue = 1f;
        private Animation _animation;

        public SkiaProgressBar(SKCanvasView canvasView)
        {
            _canvasView = canvasView;
            // The log flag is copied here once, while the property still holds its default of
            // false, so later changes to it do not reach ProgressUtils.
            _progressUtils = new ProgressUtils {LudicriousLogLevel = LudicriousLogLevel};
            // A 2-second animation with 50 ms steps and 5 ms of thinking time; Animation turns
            // these into a per-step increment.
            _animation = new Animation(2, 50, 5);
        }

        /// <summary>
        /// Splits a target sweep into equal steps. With (2, 50, 5), IncrementDurationSeconds is 55
        /// / 1000 = 0.055 and TotalIncrements is 2 / 0.055 ≈ 36.36, so CalculateFor(260) ≈ 7.15
        /// degrees per step. ThinkingTime only lowers the step count; the loop's delay uses
        /// IncrementDurationInMilliseconds alone.
        /// </summary>
        private class Animation
        {
            public double DurationSeconds { get; private set; }
            public double IncrementDurationSeconds { get; private set; }
            public double IncrementDurationInMilliseconds { get; private set; }
            public double TotalIncrements { get; private set; }
            public double ThinkingTime { get; private set; }

            public Animation(
                double animationDurationSeconds,
                double incrementDurationInMilliseconds,
                double thinkingTime
            )
            {
                ThinkingTime = thinkingTime;
                DurationSeconds = animationDurationSeconds;
                IncrementDurationInMilliseconds = incrementDurationInMilliseconds;
                IncrementDurationSeconds = (IncrementDurationInMilliseconds + ThinkingTime) / 1000;
                TotalIncrements = DurationSeconds / IncrementDurationSeconds;
            }

            public double CalculateFor(int limit)
                => limit / TotalIncrements;
        }

        public void SetProgressModel(ProgressModel progressModel, int daysLeft)
        {
            _progressModel = progressModel;
            // Urgency is computed on the model before animating, because GetUrgencyBasedColorHex
            // reads it on every paint.
            progressModel.CalculateUrgency(daysLeft);           
            // The returned Task is not awaited, so this method returns while the animation is
            // still stepping.
            InitiateProgressUpdate();
        }

        public void StopAnimating()
        {
            // Animated is read once when AnimateProgress starts, so clearing it affects the next
            // run.
            if (_progressModel != null)
                _progressModel.Animated = false;
        }

        /// <summary>
        /// Redraws the whole gauge on each call from progressMeterValue and the model's text and
        /// colours; nothing is drawn until a model has been set.
        /// </summary>
        public void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            if (LudicriousLogLevel)
                Log.Verbose(
                    $"SkiaProgressBar.OnCanvasViewPaintSurface: Progress:{progressMeterValue}"
                );

            if (_progressModel == null)
                return;

            // The values below are reference units against a 1080 by 632 surface and are scaled to
            // the real surface through ProgressUtils.
            var arcPosRefCoordY = 75;
            var centerCircleSize = 500; //centre
            var arcStrokeRefWidth = 35;
            var ttlContentRefFont = 260;
            var subheadingContentRefFont = 100;
            var bottomContentRefFont = 100;
            var messageContentRefFont = 100;
            var ttlContentRefMargin2 = 60;
            var ttlContentRefMargin3 = 180;

            var ttlContentRefMargin4 = 305;
            var ttlContentRefMargin5 = 405;

            // Skia measures angles in degrees clockwise from the positive x axis, so starting at
            // -220 and sweeping 260 ends at 40, leaving a 100-degree gap centred straight down.
            var startAngle = -220f;
            var sweepAngle = 260f;

            try
            {
                var info = args.Info;
                SKCanvas canvas = args.Surface.Canvas;
                // The surface size is pushed into ProgressUtils on every paint, so a resized
                // surface rescales everything.
                _progressUtils.SetDevice(info.Height, info.Width);
                canvas.Clear();

                var arcPosCoordY = _progressUtils.GetFactoredHeight(arcPosRefCoordY);
                int arcPosCoordX = info.Width / 2;

                float arcCenterCircleSize = _progressUtils.GetFactoredHeight(centerCircleSize);
                // Builds a bounding square with sides twice arcCenterCircleSize, centred
                // horizontally, whose top reduces to arcPosCoordY. For example, a 1080-high
                // surface gives a top of 75 and a side of 1000.
                var left = (int) (arcPosCoordX - arcCenterCircleSize);
                var top = (int) (arcCenterCircleSize - arcCenterCircleSize + arcPosCoordY);
                var right = (int) (arcPosCoordX + arcCenterCircleSize);
                var bottom = (int) (arcCenterCircleSize + arcCenterCircleSize + arcPosCoordY);

                if (LudicriousLogLevel)
                {
                    Log.Verbose("INFO " + info.Width + " - " + info.Height);
                    Log.Verbose(" C : " + arcPosCoordY + "  " + info.Height);
                    Log.Verbose(" C : " + arcPosCoordX + "  " + arcCenterCircleSize);
                    Log.Verbose("XY : " + left + "  " + top);
                    Log.Verbose("XY : " + right + "  " + bottom);
                }

                // Stroke width is 35 reference units scaled by width and halved when above 30. A
                // 632-wide surface gives 35, halved to 17.5; a 500-wide surface gives about 27.7,
                // which is kept.
                var paintBackground = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = Color.FromHex("#C8C8C8").ToSKColor(),
                    StrokeWidth = _progressUtils.GetFactoredWidth(arcStrokeRefWidth),
                    StrokeCap = SKStrokeCap.Round

                };

                var paintProgress = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = Color.FromHex(GetUrgencyBasedColorHex()).ToSKColor(),
                    StrokeWidth = _progressUtils.GetFactoredWidth(arcStrokeRefWidth),
                    StrokeCap = SKStrokeCap.Round

                };

                var oval = new SKRect(left, top, right, bottom);

                var bgPath = new SKPath();
                bgPath.AddArc(oval, startAngle, sweepAngle);
                canvas.DrawPath(bgPath, paintBackground);

                var progressPath = new SKPath();
                // Drawn over the background arc from the same start, so the coloured part grows
                // clockwise from the lower-left end by progressMeterValue degrees.
                progressPath.AddArc(oval, startAngle, progressMeterValue);
                canvas.DrawPath(progressPath, paintProgress);

                using (var paintTitle = new SKPaint())
                {
                    paintTitle.Style = SKPaintStyle.Fill;
                    paintTitle.IsAntialias = true;
                    paintTitle.Color = SKColor.Parse(_progressModel.CenterTitleColor);
                    paintTitle.TextAlign = SKTextAlign.Center;
                    paintTitle.TextSize = _progressUtils.GetFactoredHeight(ttlContentRefFont);
                    paintTitle.Typeface = SKTypeface.FromFamilyName("Arial", SKFontStyleWeight.Bold,
                        SKFontStyleWidth.Normal, SKFontStyleSlant.Upright);

                    // Text baselines sit at arcCenterCircleSize plus a scaled margin, not offset
                    // by arcPosCoordY. On a 1080-high surface the four lines land at 560, 680, 805
                    // and 905.
                    canvas.DrawText(_progressModel.CenterTitle, arcPosCoordX,
                        arcCenterCircleSize + _progressUtils.GetFactoredHeight(ttlContentRefMargin2), paintTitle);
                }

                using (var paintHeading = new SKPaint())
                {
                    paintHeading.Style = SKPaintStyle.Fill;
                    paintHeading.IsAntialias = true;
                    paintHeading.Color = SKColor.Parse(_progressModel.CenterSubHeadingColor);
                    paintHeading.TextAlign = SKTextAlign.Center;
                    paintHeading.TextSize = _progressUtils.GetFactoredHeight(subheadingContentRefFont);

                    canvas.DrawText(_progressModel.CenterSubHeading, arcPosCoordX,
                        arcCenterCircleSize + _progressUtils.GetFactoredHeight(ttlContentRefMargin3), paintHeading);
                }

                using (var paintContent = new SKPaint())
                {
                    paintContent.Style = SKPaintStyle.Fill;
                    paintContent.IsAntialias = true;
                    paintContent.Color = SKColor.Parse(_progressModel.CenterContentColor);
                    paintContent.TextAlign = SKTextAlign.Center;
                    paintContent.TextSize = _progressUtils.GetFactoredHeight(bottomContentRefFont);

                    canvas.DrawText(_progressModel.CenterContent, arcPosCoordX,
                        arcCenterCircleSize + _progressUtils.GetFactoredHeight(ttlContentRefMargin4), paintContent);
                }

                using (var paintMessage = new SKPaint())
                {
                    paintMessage.Style = SKPaintStyle.Fill;
                    paintMessage.IsAntialias = true;
                    paintMessage.Color = SKColor.Parse(_progressModel.BottomContentColor);
                    paintMessage.TextAlign = SKTextAlign.Center;
                    // The size of this text, messageContentRefFont (100), has the same value as
                    // bottomContentRefFont.
                    paintMessage.TextSize = _progressUtils.GetFactoredHeight(messageContentRefFont);

                    canvas.DrawText(_progressModel.BottomContent, arcPosCoordX,
                        arcCenterCircleSize + _progressUtils.GetFactoredHeight(ttlContentRefMargin5), paintMessage);
                }

                // Restarts the update from within paint when the meter reads zero and the model
                // has a non-zero maximum; the returned Task is not awaited.
                if (progressMeterValue.AlmostEquals(0, 1e-07f) && _progressModel.MaxValue != 0)
                {
                    InitiateProgressUpdate();
                }
            }
            catch (Exception e)
            {
                // Any exception thrown while drawing is logged at verbose level and not rethrown.
                Log.Verbose(e.StackTrace);
            }
        }

        private async Task InitiateProgressUpdate()
        {
            if (_progressModel == null)
                return;
            
            Log.Verbose(
                $"SkiaProgressBar.InitiateProgressUpdate: At {_progressModel.CurrentValue} of {_progressModel.MaxValue}"
            );
            // Resets the meter so that every update animates from 1 degree rather than from the
            // previous value.
            progressMeterValue = 1;
            // MaxValue is passed as the goal and CurrentValue as the achieved count, so 5 of 10
            // gives a target of 130 degrees.
            await AnimateProgress(_progressUtils.GetSweepAngle(_progressModel.MaxValue, _progressModel.CurrentValue));
        }

        private async Task AnimateProgress(int progress)
        {
            try
            {
                Log.Verbose(
                    $"SkiaProgressBar.AnimateProgress: Radial Progress to animate to {progress}"
                );
                
                if (_progressModel?.Animated ?? false)
                {
                    // Degrees per step; for a target of 130 this is 130 / 36.36 ≈ 3.575.
                    double increment = _animation.CalculateFor(progress);
                    double totalIncremented = 0.0;
                    if (LudicriousLogLevel)
                    {
                        Log.Verbose(
                            $"SkiaProgressBar.AnimateProgress: Animating for {_animation.DurationSeconds}s, Incrementing Animation every {_animation.IncrementDurationInMilliseconds}ms, Should be {_animation.TotalIncrements} increments, progressing radial by {increment} to reach {progress}"
                        );
                    }

                    // The loop advances i by the same increment as totalIncremented, so 130 takes
                    // 37 steps of 50 ms each. A target of 0 gives an increment of 0, and the loop
                    // does not run. Math.Max keeps at least 1 degree visible.
                    for (double i = 0; i < progress; i += increment)
                    {
                        totalIncremented += increment;
                        progressMeterValue = Math.Max(1, (int) totalIncremented);
                        _canvasView.InvalidateSurface();
                        await Task.Delay((int) _animation.IncrementDurationInMilliseconds);
                    }
                }

                // The last step can overshoot (for 130 it reaches about 132), so the exact target
                // is set here. A target of 0 leaves the meter at the 1 set by
                // InitiateProgressUpdate.
                if (progress > 0)
                {
                    progressMeterValue = progress;
                }

                _canvasView.InvalidateSurface();
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"SkiaProgressBar.AnimateProgress: Error while animating, stopping animation");
                // With Animated cleared, later updates jump straight to the target instead of
                // stepping.
                StopAnimating();
            }
            
        }

        private string GetUrgencyBasedColorHex()
        {
            // Default colour for any urgency other than the three matched below.
            var colorHex = "#05C782";
            switch (_progressModel.Urgency)
            {
                case ProgressModel.ProgressUrgency.Concerning:
                    colorHex = "#007BB6"; // Concerning,
                    break;
                case ProgressModel.ProgressUrgency.StressInducing:
                    colorHex = "#9B5062"; //StressInducing,
                    break;
                case ProgressModel.ProgressUrgency.Panic:
                    colorHex = "#B3143A"; //Panic,
                    break;
            }

            if (LudicriousLogLevel)
                Log.Verbose(
                    $"SkiaProgressBar.GetColorHex: Progress:{_progressModel.Urgency} is using colorHex:{colorHex}"
                );

            return colorHex;
        }

        /// <summary>
        /// Maps reference units to the surface: heights scale by deviceHeight / 1080 and widths by
        /// deviceWidth / 632. Until SetDevice is called, both device sizes are 1.
        /// </summary>
        private class ProgressUtils
        {
            const float refHeight = 1080.0f;
            const float refWidth = 632.0f;

            public bool LudicriousLogLevel { get; set; }

            private float deviceHeight = 1.0f;
            private float deviceWidth = 1.0f;

            public void SetDevice(int deviceHeight, int deviceWidth)
            {
                this.deviceHeight = deviceHeight;
                this.deviceWidth = deviceWidth;
            }

            public float GetFactoredValue(int value)
            {
                // Scales value by the reference height-to-width ratio divided by the surface's
                // ratio. A surface with the same 1080:632 shape returns value unchanged; a
                // relatively taller one returns less.
                var widthRatioInDevice = 1080.0f / 632.0f;
                var deviceRatio = deviceHeight / deviceWidth;

                var calcValue = value * (widthRatioInDevice / deviceRatio);

                if (LudicriousLogLevel)
                {
                    Log.Verbose("RR:" + widthRatioInDevice + "  DR: " + deviceRatio + " DIV:" +
                                (widthRatioInDevice / deviceRatio));
                    Log.Verbose("Calculated Value for " + value + "  : " + calcValue);
                }

                return calcValue;
            }

            public float GetFactoredHeight(int value)
            {
                // For example, 75 on a 2160-high surface gives 150.
                return ((float) value / refHeight) * deviceHeight;
            }

            public float GetFactoredWidth(int value)
            {
                var calcValue = ((float) value / refWidth) * deviceWidth;
                if (calcValue > 30.0f)
                {
                    calcValue = calcValue / 2.0f;
                }

                return calcValue;
            }

            public int GetSweepAngle(int goal, int achieved)
            {
                var deviceSweepReference = 260;

                // Ratio of achieved to goal, which the checks below then override in their cases.
                var progress = ((float) achieved / (float) goal);

                if (achieved > goal) //overflow
                {
                    progress = 1.0f;
                }

                // Runs after the division, so a zero goal or zero achieved count replaces whatever
                // the division produced with 0.
                if (achieved == 0 || goal == 0)
                {
                    progress = 0.0f;
                }

                if (LudicriousLogLevel)
                    Log.Verbose("SWEEP ANGLE : " + (int) (deviceSweepReference * progress));

                // The cast truncates: 1 of 3 gives 86.67, which is returned as 86.
                return (int) (deviceSweepReference * progress);
            }
        }
    }
}
