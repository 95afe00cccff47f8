/*
 * Draws a text range over a rounded rectangle filled with a background colour. The rectangle is
 * exactly as wide as the measured text, and the text is drawn on top in a foreground colour.
 */
using System;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Java.Lang;

namespace Employment.Mobile.Base.AndroidUI
{
	public class RoundedBackgroundSpan : ReplacementSpan
    {
        float radius;
        Color foregroundColor;
        Color backgroundColor;

        public RoundedBackgroundSpan(Color foregroundColor, Color backgroundColor, float radius)
        {
            this.radius = radius;
            this.foregroundColor = foregroundColor;
            this.backgroundColor = backgroundColor;
        }

        public override void Draw(Canvas canvas, ICharSequence text, int start, int end, float x, int top, int y, int bottom, Paint paint)
        {
            // The rectangle spans the full line height from top to bottom and the text's measured
            // width from x.
            RectF rect = new RectF(x, top, x + MeasureText(paint, text, start, end), bottom);

            // The shared Paint is recoloured and left set to the foreground colour after drawing.
            paint.Color = backgroundColor;
            canvas.DrawRoundRect(rect, radius, radius, paint); //Round Rect
            paint.Color = foregroundColor;

			var metrics = paint.GetFontMetrics();
			var FontHeight = metrics.Descent - metrics.Ascent;
			// The baseline is lifted by a third of the spare height. For example, a 60-pixel line
			// with a 45-pixel font gives (60 - 45) / 3 = 5, so the text is drawn at y - 5.
			canvas.DrawText(text, start, end, x, y - ((bottom - top - FontHeight) / 3), paint);
		}

        public override int GetSize(Paint paint, ICharSequence text, int start, int end, Paint.FontMetricsInt fm)
        {
            // Returns the text width rounded to an int. fm is left untouched, so the line's font
            // metrics are not changed by this span.
            return Java.Lang.Math.Round(MeasureText(paint, text, start, end));
        }

        private float MeasureText(Paint paint, ICharSequence text, int start, int end)
        {
            return paint.MeasureText(text, start, end);
        }
    }
}
