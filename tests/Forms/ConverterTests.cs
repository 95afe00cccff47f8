/*
 * Calls two XAML value converters directly. HTML markup is turned into formatted spans, and colour
 * text is parsed with a transparent fallback.
 */
using System.Linq;
using Employment.Mobile.MIVELIA.XForms.Converters;
using Xamarin.Forms;
using Xunit;

namespace Employment.Mobile.Tests.Forms
{
    public class ConverterTests
    {
        [Fact]
        public void HtmlLabelConverterSplitsLinksBreaksAndLists()
        {
            // Bold sections are left out: setting a span's FontAttributes asks the platform for a named size.
            var converter = new HtmlLabelConverter();
            string[] Texts(string html) => ((FormattedString)converter.Convert(html, null, "14", null)).Spans.Select(s => s.Text).ToArray();

            // The nbsp entity becomes a plain space, the link becomes its own span, and the break
            // starts the last span with a newline.
            var spans = ((FormattedString)converter.Convert("a&nbsp;see <a href=\"https://example.org\">site</a><br>end", null, "14", null)).Spans;
            Assert.Equal(new[] { "a see ", "site", "\nend" }, spans.Select(s => s.Text));
            Assert.Empty(spans[0].GestureRecognizers);
            var link = spans[1];
            Assert.Equal(Color.Blue, link.TextColor);
            Assert.Equal(TextDecorations.Underline, link.TextDecorations);
            // The link span's single tap recognizer carries the href as its command parameter.
            Assert.Equal("https://example.org", ((TapGestureRecognizer)link.GestureRecognizers.Single()).CommandParameter);

            Assert.Equal(new[] { "a\nb" }, Texts("<p>a<br/>b</p>"));
            // Lists open with two newlines; ordered items are numbered, unordered items get a
            // middle dot, and each item ends with a newline.
            Assert.Equal(new[] { "\n\n1.   one\n2.   two\n" }, Texts("<ol><li>one</li><li>two</li></ol>"));
            Assert.Equal(new[] { "\n\n ·   one\n" }, Texts("<ul><li>one</li></ul>"));
            // Upper-case tags, with newlines between them, give the same text as the lower-case
            // form.
            Assert.Equal(new[] { "\n\n ·   one\n" }, Texts("<UL>\n<LI>one</LI>\n</UL>"));
            Assert.Equal(new[] { "a\nb" }, Texts("a<br />b"));
            Assert.Null(converter.Convert(null, null, "14", null));
        }

        [Fact]
        public void StringToColorConverterAddsTheHashAndFallsBackToTransparent()
        {
            var converter = new StringToColorConverter();

            // Hex text without a hash is accepted, a named colour works, and unparsable text gives
            // transparent.
            Assert.Equal(Color.FromRgb(255, 0, 0), converter.Convert("FF0000", null, null, null));
            Assert.Equal(Color.FromRgb(0, 0, 255), converter.Convert("#0000FF", null, null, null));
            Assert.Equal(Color.Green, converter.Convert("Green", null, null, null));
            Assert.Equal(Color.Transparent, converter.Convert("not a colour", null, null, null));
        }
    }
}
