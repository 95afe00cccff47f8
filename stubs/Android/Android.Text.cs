// Part of the Android host stand-in: Android.Text (+ Style, Method, Format). Html.FromHtml gives
// the text a person would read (tags dropped, entities decoded, breaks kept as new lines).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Graphics;
using Android.Views;

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence { }

    public enum FromHtmlOptions { ModeLegacy = 0 }

    [Flags]
    public enum SpanTypes { ExclusiveExclusive = 33 }

    public class SpannableString : Java.Lang.Object, ISpanned
    {
        readonly string text;
        readonly List<(Java.Lang.Object what, int start, int end)> spans = new List<(Java.Lang.Object, int, int)>();
        public SpannableString(string source) { text = source ?? string.Empty; }
        public SpannableString(Java.Lang.ICharSequence source) : this(source?.ToString()) { }
        public void SetSpan(Java.Lang.Object what, int start, int end, [Runtime.GeneratedEnum] SpanTypes flags) => spans.Add((what, start, end));
        /// <summary>The spans set, with their ranges (stand-in: a test can click a ClickableSpan).</summary>
        public IReadOnlyList<(Java.Lang.Object what, int start, int end)> Spans => spans;
        public override string ToString() => text;
    }

    public static class Html
    {
        public static ISpanned FromHtml(string source, [Runtime.GeneratedEnum] FromHtmlOptions flags) => FromHtml(source);

        /// <summary>
        /// Only plain text comes back, with no spans, whereas Android keeps styling and links as
        /// spans.
        /// </summary>
        public static ISpanned FromHtml(string source)
        {
            var s = source ?? string.Empty;
            s = Regex.Replace(s, @"\s+", " ");
            s = Regex.Replace(s, @"<\s*br\s*/?\s*>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<\s*/\s*(p|div|h[1-6]|li)\s*>", "\n\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<(script|style)[^>]*>.*?</\1\s*>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            s = Regex.Replace(s, "<[^>]+>", string.Empty);
            s = System.Net.WebUtility.HtmlDecode(s);
            s = Regex.Replace(s, @" *\n *", "\n").Trim();
            return new SpannableString(s);
        }
    }

    public interface IInputFilter { }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        /// <summary>
        /// The maximum is ignored and input length is never limited, unlike Android's filter.
        /// </summary>
        public InputFilterLengthFilter(int max) { }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(Java.Lang.ICharSequence text, int start, int before, int after) { Text = text?.ToString() ?? string.Empty; }
        public IEnumerable<char> Text { get; }
    }

    public class TextPaint : Paint
    {
        public int BaselineShift { get; set; }
        public bool UnderlineText { get; set; }
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
        public abstract void UpdateDrawState(TextPaint tp);
    }

    public abstract class MetricAffectingSpan : CharacterStyle
    {
        public abstract void UpdateMeasureState(TextPaint textPaint);
    }

    public abstract class ClickableSpan : CharacterStyle
    {
        public abstract void OnClick(View widget);
        public override void UpdateDrawState(TextPaint ds) => ds.UnderlineText = true;
    }

    public abstract class ReplacementSpan : MetricAffectingSpan
    {
        public abstract int GetSize(Paint paint, Java.Lang.ICharSequence text, int start, int end, Paint.FontMetricsInt fm);
        public abstract void Draw(Canvas canvas, Java.Lang.ICharSequence text, int start, int end, float x, int top, int y, int bottom, Paint paint);
        public override void UpdateDrawState(TextPaint ds) { }
        public override void UpdateMeasureState(TextPaint p) { }
    }

    public class BackgroundColorSpan : CharacterStyle
    {
        public BackgroundColorSpan(Color color) { }
        public override void UpdateDrawState(TextPaint tp) { }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod { }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod { }
}

namespace Android.Text.Format
{
    public static class DateFormat
    {
        /// <summary>
        /// The current culture's time pattern decides this, whereas Android reads the device's
        /// 24-hour setting.
        /// </summary>
        public static bool Is24HourFormat(Content.Context context) =>
            !System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("t");
    }
}
