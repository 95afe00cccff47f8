// Stands in for SkiaSharp.Views.Forms' colour conversion (Xamarin.Forms.Color to SKColor).
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color)
            => new SKColor(ToByte(color.R), ToByte(color.G), ToByte(color.B), ToByte(color.A));

        // Color.Default holds -1 in every component; it comes out as transparent black.
        static byte ToByte(double component) => (byte)Math.Round(Math.Max(0, Math.Min(1, component)) * 255);
    }
}
