// Part of the Android host stand-in: Android.Graphics and Android.Graphics.Drawables. Bitmaps are
// real images (decoded, scaled, rotated and encoded with SkiaSharp); nothing is drawn on a screen.
using System;
using System.Globalization;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public Color(int r, int g, int b, int a) { argb = (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff); }

        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        internal int ToArgb() => argb;

        internal static Color Transparent => new Color(0);

        /// <summary>#RGB, #RRGGBB, #AARRGGBB or a few colour names, as Android's Color.parseColor.</summary>
        public static Color ParseColor(string colorString)
        {
            if (string.IsNullOrEmpty(colorString)) throw new Java.Lang.IllegalArgumentException("Unknown color");
            if (colorString[0] == '#')
            {
                var hex = colorString.Substring(1);
                // The three-digit form is expanded here (#f80 becomes ff8800), while Android's
                // parseColor accepts only #RRGGBB and #AARRGGBB and rejects it.
                if (hex.Length == 3) hex = string.Concat(hex[0], hex[0], hex[1], hex[1], hex[2], hex[2]);
                // Bad hex digits throw FormatException here, while Android throws a
                // NumberFormatException, which is an IllegalArgumentException.
                var value = long.Parse(hex, NumberStyles.HexNumber);
                if (hex.Length == 6) value |= 0xff000000;
                else if (hex.Length != 8) throw new Java.Lang.IllegalArgumentException("Unknown color");
                return new Color(unchecked((int)value));
            }
            // Only these three names are known, while Android's parseColor also takes names such
            // as red, blue, gray and yellow.
            switch (colorString.ToLowerInvariant())
            {
                case "black": return new Color(unchecked((int)0xff000000));
                case "white": return new Color(unchecked((int)0xffffffff));
                case "transparent": return Transparent;
            }
            throw new Java.Lang.IllegalArgumentException("Unknown color");
        }

        public override string ToString() => "#" + ((uint)argb).ToString("X8");
    }

    public class Rect : Java.Lang.Object
    {
        int left, top, right, bottom;
        public Rect() { }
        public Rect(int left, int top, int right, int bottom) { Set(left, top, right, bottom); }
        internal void Set(int l, int t, int r, int b) { left = l; top = t; right = r; bottom = b; }
        public bool Contains(int x, int y) => left < right && top < bottom && x >= left && x < right && y >= top && y < bottom;
    }

    public class RectF : Java.Lang.Object
    {
        /// <summary>
        /// The coordinates are dropped, unlike Android's RectF, which keeps them in public fields.
        /// </summary>
        public RectF(float left, float top, float right, float bottom) { }
    }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface DefaultBold { get; } = new Typeface();
    }

    public class ColorFilter : Java.Lang.Object { }

    /// <summary>A colour applied with a Porter-Duff mode (stand-in: readable by a test).</summary>
    public sealed class PorterDuffColorFilter : ColorFilter
    {
        internal PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { Color = color; Mode = mode; }
        public Color Color { get; }
        public PorterDuff.Mode Mode { get; }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode { SrcIn = 5 }
    }

    /// <summary>Rotation and scale, as applied by Bitmap.CreateBitmap.</summary>
    public class Matrix : Java.Lang.Object
    {
        /// <summary>
        /// Only an angle and two scale factors are kept, not Android's full 3x3 matrix, so
        /// translation, skew and the order of post-operations are lost.
        /// </summary>
        internal float Rotation;
        internal float ScaleX = 1, ScaleY = 1;
        public bool PostRotate(float degrees) { Rotation = (Rotation + degrees) % 360; return true; }
        public bool PostScale(float sx, float sy) { ScaleX *= sx; ScaleY *= sy; return true; }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        internal SKBitmap Image;
        internal Bitmap(SKBitmap image) { Image = image; }

        public int Width => Image.Width;
        public int Height => Image.Height;
        protected override void Dispose(bool disposing) { if (disposing) Image?.Dispose(); }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var image = SKImage.FromBitmap(Image))
            using (var data = image.Encode(format.Format, quality))
                data.SaveTo(stream);
            return true;
        }

        /// <summary>A part of the source, transformed by the matrix (rotation in right angles, and scale).</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var part = new SKBitmap(width, height);
            source.Image.ExtractSubset(part, new SKRectI(x, y, x + width, y + height));
            if (m == null) return new Bitmap(part);
            // The angle is rounded to whole right angles (100 degrees gives one turn), and the
            // scales lose their sign, so this stub neither rotates by other angles nor mirrors as
            // Android does. The filter argument is ignored.
            var turns = ((int)Math.Round(m.Rotation / 90) % 4 + 4) % 4;
            var w = (int)Math.Round((turns % 2 == 0 ? width : height) * Math.Abs(m.ScaleX));
            var h = (int)Math.Round((turns % 2 == 0 ? height : width) * Math.Abs(m.ScaleY));
            var result = new SKBitmap(Math.Max(1, w), Math.Max(1, h));
            using (var canvas = new SKCanvas(result))
            {
                canvas.Translate(w / 2f, h / 2f);
                canvas.RotateDegrees(turns * 90);
                canvas.Scale(Math.Abs(m.ScaleX), Math.Abs(m.ScaleY));
                canvas.DrawBitmap(part, -width / 2f, -height / 2f);
            }
            return new Bitmap(result);
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.Image.Resize(new SKImageInfo(dstWidth, dstHeight), filter ? SKFilterQuality.Medium : SKFilterQuality.None));

        public sealed class CompressFormat : Java.Lang.Object
        {
            internal SKEncodedImageFormat Format;
            CompressFormat(SKEncodedImageFormat format) { Format = format; }
            public static CompressFormat Jpeg { get; } = new CompressFormat(SKEncodedImageFormat.Jpeg);
        }
    }

    /// <summary>Decodes images; honours InJustDecodeBounds and InSampleSize as Android does.</summary>
    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts) => Decode(new MemoryStream(data, offset, length, false), opts);
        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts) => Decode(stream, opts);

        static Bitmap Decode(Stream stream, Options opts)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            buffer.Position = 0;
            using (var codec = SKCodec.Create(buffer))
            {
                if (codec == null) { if (opts != null) { opts.OutWidth = opts.OutHeight = -1; } return null; }
                // InSampleSize is used as given, so 3 divides both sizes by 3, while Android
                // rounds it down to a power of two, so 3 acts as 2.
                var sample = Math.Max(1, opts?.InSampleSize ?? 1);
                if (opts != null)
                {
                    opts.OutWidth = codec.Info.Width / sample;
                    opts.OutHeight = codec.Info.Height / sample;
                    if (opts.InJustDecodeBounds) return null;
                }
                var full = SKBitmap.Decode(codec);
                if (full == null) return null;
                if (sample == 1) return new Bitmap(full);
                var scaled = full.Resize(new SKImageInfo(Math.Max(1, full.Width / sample), Math.Max(1, full.Height / sample)), SKFilterQuality.Medium);
                full.Dispose();
                return new Bitmap(scaled);
            }
        }
    }

    /// <summary>Text measures for a 12 px font (no fonts are rendered on the stand-in).</summary>
    public class Paint : Java.Lang.Object
    {
        const float TextSize = 12;
        public Color Color { get; set; }
        public float MeasureText(Java.Lang.ICharSequence text, int start, int end) => (end - start) * TextSize * 0.5f;
        public float Ascent() => -TextSize * 0.93f;
        public FontMetrics GetFontMetrics() => new FontMetrics { Ascent = Ascent(), Descent = TextSize * 0.24f };

        public class FontMetricsInt : Java.Lang.Object { }

        public class FontMetrics : Java.Lang.Object
        {
            public float Ascent { get; set; }
            public float Descent { get; set; }
        }
    }

    /// <summary>What spans draw on; the stand-in draws nothing.</summary>
    public class Canvas : Java.Lang.Object
    {
        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
        public void DrawText(Java.Lang.ICharSequence text, int start, int end, float x, float y, Paint paint) { }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>The drawable resource it was made from, 0 for a colour (stand-in: readable by a test).</summary>
        public int ResourceId { get; internal set; }
        public Color Color { get; internal set; }
        public ColorFilter ColorFilter { get; private set; }
        public void SetColorFilter(ColorFilter colorFilter) => ColorFilter = colorFilter;
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
    }
}
