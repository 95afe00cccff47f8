/*
 * A text span that moves the baseline by a fraction of the font ascent, using the same shift for
 * both measuring and drawing. Ascent is negative, so with ascent -20 and the default ratio 0.5 the
 * shift is -10 and the text is raised by 10 pixels.
 */
using Android.Runtime;
using Android.Text;
using Android.Text.Style;

namespace Employment.Mobile.Base.AndroidUI
{
    public class BaselineOffsetSpan : MetricAffectingSpan
    {
        private double ratio = 0.5;

        public BaselineOffsetSpan() { }
        public BaselineOffsetSpan(double ratio) {
            this.ratio = ratio;
        }

        public override void UpdateDrawState(TextPaint paint)
        {
            paint.BaselineShift += (int)(paint.Ascent() * this.ratio);
        }

        public override void UpdateMeasureState(TextPaint paint)
        {
            paint.BaselineShift += (int)(paint.Ascent() * this.ratio);
        }
    }
}
