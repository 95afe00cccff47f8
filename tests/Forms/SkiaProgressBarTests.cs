/*
 * Drives a SkiaProgressBar on a 320 by 200 canvas view. The first test wraps the canvas's paint
 * handler to count nested paints. The second compares the Urgency the two models report after
 * being set with the same 12 days.
 */
using System;
using Employment.Mobile.MIVELIA.XForms.Models;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using SkiaSharp.Views.Forms;
using Xunit;

namespace Employment.Mobile.Tests.Forms
{
    public class SkiaProgressBarTests
    {
        [Fact]
        public void ASmallShareOfTheGoalPaintsWithoutRestartingTheAnimation()
        {
            var canvas = new SKCanvasView { WidthRequest = 320, HeightRequest = 200 };
            var bar = new SkiaProgressBar(canvas);
            // depth is how many paint calls are running inside one another, and deepest is the
            // highest it reached.
            int depth = 0, deepest = 0;
            canvas.PaintSurface += (s, e) =>
            {
                // The cap of 20 stops a paint that triggers another paint from recursing until the
                // stack overflows; such a run fails with deepest at 20.
                if (depth >= 20) return;
                depth++;
                deepest = Math.Max(deepest, depth);
                bar.OnCanvasViewPaintSurface(s, e);
                depth--;
            };

            bar.SetProgressModel(new ProgressModel { Animated = true, CurrentValue = 1, MaxValue = 20, CenterTitle = "1/20",
                CenterSubHeading = "Jobs applied for", CenterContent = "10 days", BottomContent = "remaining" }, 10);

            Assert.Equal(1, deepest); // a repaint during the animation does not start it again
        }

        [Fact]
        public void MoreProgressWithTheSameDaysLeftIsNeverMoreUrgent()
        {
            var bar = new SkiaProgressBar(new SKCanvasView { WidthRequest = 320, HeightRequest = 200 });
            var none = new ProgressModel { CurrentValue = 0, MaxValue = 100 };
            var half = new ProgressModel { CurrentValue = 50, MaxValue = 100 };

            bar.SetProgressModel(none, 12);
            // The same 12 days go with both models, so only CurrentValue (0 against 50 of 100)
            // differs.
            bar.SetProgressModel(half, 12);

            Assert.True(half.Urgency < none.Urgency, $"half way: {half.Urgency}, nothing done: {none.Urgency}");
        }
    }
}
