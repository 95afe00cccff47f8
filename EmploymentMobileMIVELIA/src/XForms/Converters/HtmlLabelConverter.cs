/*
 * Turns a small subset of HTML into a Xamarin.Forms FormattedString of plain, bold and link spans.
 * Convert reads the font size from the parameter into the shared _fontSize field.
 * PerformHtmlReplacements then flattens lists, line breaks, strong and p tags into text, newlines
 * and <b> tags. ProcessStrings cuts the result into TextSection pieces at anchor and bold
 * boundaries, and CreateSpan builds one span per piece. Tapping a link span runs
 * _navigationCommand, which starts an in-app view through the navigation service or opens an
 * absolute address with the launcher.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable;
using Serilog;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Converters
{
    /// <summary>
    /// Converts a simple html string into a FormattedString of spans, supporting bold text, links and lists.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Allowed to implement interfaces without using all members.")]
    public class HtmlLabelConverter : IValueConverter
    {
        /// <summary>
        /// Matches both opening and closing p tags in any case; PerformHtmlReplacements deletes
        /// them outright, so paragraphs leave no line break behind.
        /// </summary>
        private readonly Regex _paragraphHtmlMatchRegex = new Regex(@"(<\/{0,1}p>)", RegexOptions.IgnoreCase);
        /// <summary>
        /// Group 1 captures the inner content of one ul or ol element; the lazy match means a
        /// nested list ends at the first closing tag it meets.
        /// </summary>
        private readonly Regex _htmlListRegex = new Regex(@"<[uo]l.*?>(.*?)</[uo]l>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private readonly Regex _listItemRegex = new Regex(@"<li.*?>(.*?)</li>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        /// <summary>
        /// Case-sensitive, unlike the regexes above: it catches &lt;br&gt;, &lt;/br&gt;,
        /// &lt;br/&gt; and &lt;br /&gt; but not &lt;BR&gt;.
        /// </summary>
        private readonly Regex _brHtmlRegex = new Regex(@"<\/?br\s*\/?>");
        /// <summary>
        /// Written by Convert on each call and read by CreateSpan; keeps its last value (12 at
        /// first) when the parameter cannot be parsed.
        /// </summary>
        private double _fontSize = 12;
        private readonly string _htmlNewLine = "<br>";
        private readonly string _boldStartTag = "<b>";
        private readonly string _boldEndTag = "</b>";
        /// <summary>
        /// Passed to HtmlHelper.ContainsHtmlTags as the tag names that trigger list flattening.
        /// </summary>
        private readonly string _listStart = "ul|ol";
        private readonly string _strongStartTag = "<strong>";
        private readonly string _strongEndTag = "</strong>";
        private readonly string _formattedTextNewline = "\n";
        private readonly string _space = "&nbsp;";

        /// <summary>
        /// Links with the in-app prefix open an app screen; anything else is opened outside the
        /// app, and a link that is not a valid absolute address is not opened.
        /// </summary>
        private ICommand _navigationCommand = new Command<string>((url) =>
        {
            // In-app links are matched case-insensitively and never reach the launcher because of
            // the return below.
            if (url.StartsWith(Constants.HtmlAppPageNavigationPreface, StringComparison.OrdinalIgnoreCase))
            {
                var data = string.Empty;
                var viewKey = url.Substring(Constants.HtmlAppPageNavigationPreface.Length);
                if (HtmlHelper.IsQueryString(url))
                {
                    // Example: the prefix followed by "Jobs?id=5" gives the view key "Jobs" and
                    // data "id=5"; without a query string, data stays empty and the whole
                    // remainder is the view key.
                    var queryParamStart = viewKey.IndexOf("?", StringComparison.OrdinalIgnoreCase);
                    if (queryParamStart != -1)
                    {
                        data = viewKey.Substring(queryParamStart + 1);
                        viewKey = viewKey.Substring(0, queryParamStart);
                    }
                }

                ServiceFactory.Resolve<INavigationService>().StartView(new LinkItem("HtmlLabelConverter navigating within app", viewKey) { Data = data });
                return;
            }

            // Relative or malformed addresses fail TryCreate, and the tap then does nothing.
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                Launcher.TryOpenAsync(uri);
            }
        });

        /// <summary>
        /// One run of text with uniform styling; Link is set only for anchor content, and IsBold
        /// marks runs that become bold spans.
        /// </summary>
        private class TextSection
        {
            public string Text { get; set; }

            public string Link { get; set; }

            public bool IsBold { get; set; }
        }

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //text - just pass let wrapping textviewto be generic with labels
            string raw = (value?.ToString() ?? string.Empty);
            // Null or empty input is handed back unchanged rather than as an empty
            // FormattedString.
            if (string.IsNullOrEmpty(raw))
            {
                return value;
            }

            // &nbsp; entities become ordinary spaces before any tag handling.
            raw = raw.Replace(_space, " ");
            if (parameter is string fontSizeParam && !string.IsNullOrEmpty(fontSizeParam))
            {
                try
                {
                    // A numeric parameter such as "16" is used as the size directly; otherwise it
                    // must name a NamedSize member such as "Large", which is resolved per device.
                    if (fontSizeParam.IsNumber())
                    {
                        _fontSize = double.Parse(fontSizeParam);
                    }
                    else
                    {
                        _fontSize = Device.GetNamedSize((NamedSize)Enum.Parse(typeof(NamedSize), fontSizeParam), typeof(Span)); //named size per device
                    }
                }
                catch (Exception ex)
                {
                    // If neither parse works, _fontSize keeps whatever value it already had from
                    // the previous call.
                    var message = $"HtmlLabelConverter.Convert: failed to convert {fontSizeParam} to a double or a size enum, using default size";
                    Log.Error(ex, message);
                }
            }
            else
            {
                // With no parameter the device default size for spans is used, overwriting any
                // size left over from an earlier call.
                _fontSize = Device.GetNamedSize(NamedSize.Default, typeof(Span)); //named size per device
            }

            // Order matters: tags are reduced to <b>, <a> and newlines before ProcessStrings,
            // which only understands those.
            raw = PerformHtmlReplacements(raw);
            var formattedString = new FormattedString();
            IList<TextSection> sections = ProcessStrings(raw);
            foreach (TextSection section in sections)
            {
                formattedString.Spans.Add(CreateSpan(section));
            }

            return formattedString;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Rewrites list markup as plain lines and normalises breaks, strong and p tags, so only a,
        /// b and newlines remain meaningful. Example:
        /// &lt;ul&gt;&lt;li&gt;One&lt;/li&gt;&lt;li&gt;Two&lt;/li&gt;&lt;/ul&gt; becomes
        /// &lt;br&gt;&lt;br&gt;, then for each item the marker, three spaces, the item text and
        /// &lt;br&gt;. The br replacement below then turns every &lt;br&gt; into a newline.
        /// </summary>
        private string PerformHtmlReplacements(string html)
        {
            if (HtmlHelper.ContainsHtmlTags(html, _listStart))
            {
                //ul and li open
                MatchCollection matches = _htmlListRegex.Matches(html);
                if (matches.Any())
                {
                    foreach (Match match in matches)
                    {
                        string linecontents = string.Empty;
                        if (match.Groups.Count >= 2)
                        {
                            //Uri parsing won't let us use the html on both sides (scheme not supported error), so we have to resort to minor text based parsing
                            var ordered = match.Groups[0].Value.Trim().StartsWith("<ul", StringComparison.OrdinalIgnoreCase);
                            // Each list starts with two breaks so that it sits on its own lines
                            // below the preceding text.
                            linecontents = _htmlNewLine + _htmlNewLine;

                            var list = match.Groups[1].Value;
                            MatchCollection itemMatches = _listItemRegex.Matches(list);
                            if (itemMatches.Any())
                            {
                                var num = 0;
                                foreach (Match formattedMatch in itemMatches)
                                {
                                    num++;
                                    if (formattedMatch.Groups.Count >= 2)
                                    {
                                        var itemContents = formattedMatch.Groups[1].Value;
                                        // A list whose element starts with <ul gets the
                                        // SpaceAndDotUnicode marker on every item; any other list
                                        // gets its running number, e.g. 1., 2., 3.
                                        linecontents = linecontents + (ordered ? $"{Constants.SpaceAndDotUnicode}" : $"{num}.") + $"   {itemContents}{_htmlNewLine}";
                                    }
                                }
                            }
                        }

                        Log.Verbose("UIExtension.FromHtml: Replacing list:" + match.Value + " with text based list:" + linecontents);
                        // string.Replace swaps every identical copy of this list at once, so a
                        // list that repeats is handled by its first match.
                        html = html.Replace(match.Value, linecontents);
                    }
                }
            }

            //replace odd br spaced out breaks with whitespaces because FormattedString doesn't support break (yet)
            html = _brHtmlRegex.Replace(html, _formattedTextNewline);

            //openXML uses strong for bold, map to b tags for Android
            html = html.Replace(_strongStartTag, _boldStartTag);
            html = html.Replace(_strongEndTag, _boldEndTag);
            // p tags are removed only after the list and break passes, so they add no line break.
            html = _paragraphHtmlMatchRegex.Replace(html, string.Empty);

            return html;
        }

        /// <summary>
        /// Font size is set only on bold spans; plain spans keep the label's own size.
        /// </summary>
        private Span CreateSpan(TextSection section)
        {
            var span = new Span
            {
                Text = section.Text
            };
            if (section.IsBold)
            {
                span.FontAttributes = FontAttributes.Bold;
                if (!_fontSize.AlmostEquals(-1))
                {
                    span.FontSize = _fontSize;
                }
            }
            if (!string.IsNullOrEmpty(section.Link))
            {
                // The link itself is the command parameter, so _navigationCommand decides where it
                // goes when tapped.
                span.GestureRecognizers.Add(new TapGestureRecognizer { Command = _navigationCommand, CommandParameter = section.Link });
                span.TextColor = Color.Blue;
                span.TextDecorations = TextDecorations.Underline;
            }
            return span;
        }

        /// <summary>
        /// Splits the text in three passes: first at each anchor element, then at each
        /// &lt;b&gt;...&lt;/b&gt; pair inside a section, then a running pass that carries bold
        /// across sections when &lt;b&gt; and &lt;/b&gt; fall in different ones. Tags are stripped
        /// as each pass handles them, and empty sections are dropped at the end.
        /// </summary>
        private IList<TextSection> ProcessStrings(string rawText)
        {
            MatchCollection matches = Regex.Matches(rawText, @"(<a.*?>[\s\S]*?</a>)", RegexOptions.Singleline);
            var strings = new List<TextSection>();
            var currentIndex = 0;

            foreach (Match match in matches)
            {
                // Text between the previous anchor and this one becomes a plain section;
                // currentIndex marks the end of the last anchor handled.
                string textWithoutLink = rawText.Substring(currentIndex, match.Index - currentIndex);
                if (!string.IsNullOrEmpty(textWithoutLink))
                {
                    strings.Add(new TextSection { Text = textWithoutLink });
                }
                currentIndex = match.Index + match.Length;
                // The link is the value inside the href quotes with all spaces removed, and the
                // text is the anchor with its a tags stripped; a <b> inside the anchor makes the
                // whole link bold.
                var textSection = new TextSection
                {
                    Link = Regex.Match(match.Value, @"(?<=href=""|').*?(?=""|')").Value.Replace(" ", string.Empty),
                    Text = Regex.Replace(match.Value, "<(?:a|/a).*?>", string.Empty),
                };
                if (textSection.Text.Contains(_boldStartTag))
                {
                    textSection.Text = Regex.Replace(textSection.Text, @"<(?:b|/b).*?>", string.Empty);
                    textSection.IsBold = true;
                }
                strings.Add(textSection);
            }

            string restOfText = rawText.Substring(currentIndex);
            if (!string.IsNullOrEmpty(restOfText))
            {
                strings.Add(new TextSection { Text = restOfText });
            }

            // count and j are reassigned inside the loop because bold splitting inserts sections
            // into the list being walked.
            var count = strings.Count;
            for (var j = 0; j < count; j++)
            {
                TextSection text = strings.ElementAtOrDefault(j);
                if (text == null)
                {
                    continue;
                }

                var boldMatches = Regex.Matches(text.Text, @"(<b?>[\s\S]*?</b>)", RegexOptions.Singleline);
                foreach (Match boldMatch in boldMatches)
                {
                    // Example: "A<b>B</b>C" leaves "A" in this section, inserts bold "B" after it
                    // and inserts "C" after that. For "<b>B</b>C" the bold section goes before the
                    // now-empty section, which is reused to hold "C".
                    var startIndex = text.Text.IndexOf(boldMatch.Value, StringComparison.Ordinal);
                    var beforeText = text.Text.Length > startIndex + boldMatch.Value.Length ? text.Text.Substring(startIndex + boldMatch.Value.Length) : string.Empty;
                    text.Text = text.Text.Substring(0, startIndex);
                    var newIndex = text.Text.Length > 0 ? j + 1 : j;
                    var boldSection = new TextSection
                    {
                        Text = Regex.Replace(boldMatch.Value, "<(?:b|/b).*?>", string.Empty),
                        IsBold = true
                    };
                    strings.Insert(newIndex, boldSection);
                    //insert remainder
                    if (!string.IsNullOrEmpty(beforeText))
                    {
                        if (string.IsNullOrEmpty(text.Text))
                        {
                            text.Text = beforeText;
                            newIndex++;
                        }
                        else
                        {
                            strings.Insert(++newIndex, new TextSection { Text = beforeText, IsBold = false });
                        }
                    }

                    // j moves to the section holding the remainder, so a further bold match from
                    // the same collection is searched in that remainder; the for loop's increment
                    // then steps past it.
                    j = newIndex;
                    count = strings.Count;
                    text = strings.ElementAtOrDefault(j);
                    if (text == null)
                    {
                        break;
                    }
                }
            }

            // boldOn stays true from a section holding an unmatched <b> up to the section holding
            // </b>, and every section in between is marked bold, e.g. a <b> before a link and its
            // </b> after it.
            var boldOn = false;
            foreach (TextSection text in strings)
            {
                if (boldOn)
                {
                    text.IsBold = true;
                }
                if (boldOn && text.Text.Contains(_boldEndTag))
                {
                    text.Text = text.Text.Replace(_boldEndTag, string.Empty);
                    text.IsBold = boldOn = false;
                }
                // A </b> with no open bold is simply removed, and the section stays plain.
                if (!boldOn && text.Text.Contains(_boldEndTag))
                {
                    //didn't see any bold tags removed earlier (that's ok), but we found one for a bold section, so apply just this text section bold and the bold tag removed
                    text.Text = text.Text.Replace(_boldEndTag, string.Empty);
                    text.IsBold = false;
                }

                if (text.Text.Contains(_boldStartTag))
                {
                    //handle cross string, multi-# html nodes, add * but remove extra strings later if empty (which happens if the nodes line up nice and evenly
                    text.Text = text.Text.Replace(_boldStartTag, string.Empty); //start with a clean slate, otherwise we can have two true's with multiple starts
                    boldOn = true;
                }
            }
            // Sections emptied by tag removal, or that held only tags, are dropped so that no
            // empty spans are made.
            strings.RemoveAll(a => string.IsNullOrEmpty(a.Text)); //this is okay on the Spans list, remove leftover tags which have no characters and are just Bold = true
            return strings;
        }
    }
}
