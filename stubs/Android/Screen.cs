// Part of the Android host stand-in: what a person sees on the screen. Walks an activity (its
// options menu, its views, the Forms pages it hosts), a dialog, a view or a Forms element, and
// gives each thing shown with the names a person would call it by: the rows of list and
// collection views, toolbar items, entries with their placeholder and text, switches and check
// boxes with their state, the text and links of the page a web view shows. The launcher prints it
// and finds in it what a finger taps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Android.App;
using Android.Views;
using Xamarin.Forms;
using AView = Android.Views.View;
using FView = Xamarin.Forms.View;

namespace Android.Host
{
    /// <summary>A row of a Forms ListView (its cell), of an ItemsView (its content) or a suggestion of a suggest box.</summary>
    public sealed class ScreenRow
    {
        internal ScreenRow(Element list, int group, int index, object item, object content) { List = list; Group = group; Index = index; Item = item; Content = content; }
        public Element List { get; }
        /// <summary>The group of a grouped list, else -1.</summary>
        public int Group { get; }
        public int Index { get; }
        public object Item { get; }
        /// <summary>The row's Cell (ListView) or View (ItemsView); null for a suggestion.</summary>
        public object Content { get; }
    }

    /// <summary>A Span of a label's formatted text (a link a person can tap).</summary>
    public sealed class ScreenSpan
    {
        internal ScreenSpan(Label label, Span span) { Label = label; Span = span; }
        public Label Label { get; }
        public Span Span { get; }
    }

    /// <summary>A link of the page a web view shows.</summary>
    public sealed class ScreenLink
    {
        internal ScreenLink(Webkit.WebView web, string href) { WebView = web; Href = href; }
        public Webkit.WebView WebView { get; }
        public string Href { get; }
    }

    /// <summary>One thing shown: a view, a Forms element, a row, a span, a menu or toolbar item.</summary>
    public sealed class ScreenNode
    {
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, FView>> rowViews = new ConditionalWeakTable<ItemsView, Dictionary<object, FView>>();

        ScreenNode(object target, ScreenNode parent, int depth, string line, IEnumerable<string> names)
        {
            Target = target;
            Parent = parent;
            Depth = depth;
            Line = line;
            Names = names.Where(n => !string.IsNullOrWhiteSpace(n)).Distinct().ToArray();
        }

        public object Target { get; }
        public ScreenNode Parent { get; }
        public int Depth { get; }
        /// <summary>The outline line: type, id and what it shows.</summary>
        public string Line { get; }
        /// <summary>What a person may call it: text, title, placeholder, hint, label, automation name, x:Name.</summary>
        public IReadOnlyList<string> Names { get; }

        public IEnumerable<ScreenNode> Ancestors() { for (var n = Parent; n != null; n = n.Parent) yield return n; }

        /// <summary>Everything shown by the subject, in reading order (call on the main thread).</summary>
        public static IEnumerable<ScreenNode> Walk(object subject)
        {
            var nodes = new List<ScreenNode>();
            switch (subject)
            {
                case Activity a:
                    var root = new ScreenNode(a, null, 0, a.GetType().Name + " \"" + a.Title + "\"", new[] { a.Title });
                    nodes.Add(root);
                    foreach (var item in a.OptionsMenu?.Items.Where(i => i.IsVisible) ?? Enumerable.Empty<Views.MenuItem>())
                    {
                        var menuItem = new ScreenNode(item, root, 1, "MenuItem \"" + item + "\"", new[] { item.ToString() });
                        nodes.Add(menuItem);
                        // An item shown as a view of its own (e.g. with a badge).
                        if (item.ActionView != null) WalkView(item.ActionView, menuItem, 2, nodes);
                        foreach (var sub in (item.SubMenu as Views.Menu)?.Items.Where(i => i.IsVisible) ?? Enumerable.Empty<Views.MenuItem>())
                            nodes.Add(new ScreenNode(sub, menuItem, 2, "MenuItem \"" + sub + "\"" + (sub.IsChecked ? " [x]" : ""), new[] { sub.ToString() }));
                    }
                    WalkView(a.Window.DecorView, root, 1, nodes);
                    foreach (var page in a.FormsPages()) WalkElement(page, root, 1, nodes);
                    break;
                case Dialog d:
                    var dialog = new ScreenNode(d, null, 0, d.ToString(), new[] { d.Title });
                    nodes.Add(dialog);
                    if (d.ContentView != null) WalkView(d.ContentView, dialog, 1, nodes);
                    break;
                case AView v:
                    WalkView(v, null, 0, nodes);
                    break;
                case Element e:
                    WalkElement(e, null, 0, nodes);
                    break;
            }
            return nodes;
        }

        static void WalkView(AView v, ScreenNode parent, int depth, List<ScreenNode> nodes)
        {
            if (v.Visibility != ViewStates.Visible) return;
            var line = v.GetType().Name;
            var id = v.Id > 0 ? ResourceRegistry.NameOf(v.Id) : null;
            if (v.Id > 0) line += "#" + (id ?? v.Id.ToString());
            var text = v.DescribeText();
            if (!string.IsNullOrEmpty(text)) line += " \"" + text + "\"";
            if (!v.Enabled) line += " (disabled)";
            if (!string.IsNullOrEmpty((v as Widget.TextView)?.Error)) line += " (error: " + ((Widget.TextView)v).Error + ")";
            var node = new ScreenNode(v, parent, depth, line, new[] { text, (v as Widget.TextView)?.Hint, v.ContentDescription, id });
            nodes.Add(node);
            if (v is Webkit.WebView web && web.Html != null) WalkPage(web, node, depth + 1, nodes);
            if (v is ViewGroup g)
                for (int i = 0; i < g.ChildCount; i++) WalkView(g.GetChildAt(i), node, depth + 1, nodes);
        }

        /// <summary>The text a web page shows, a block a line (an image by its alt text), and its links (hidden elements, head and scripts left out).</summary>
        static void WalkPage(Webkit.WebView web, ScreenNode parent, int depth, List<ScreenNode> nodes)
        {
            var html = Regex.Replace(web.Html, @"<(head|script|style)\b.*?</\1>|<(\w+)[^>]*display:\s*none[^>]*>.*?</\2>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<img\b[^>]*alt=['""]([^'""]*)['""][^>]*>", "[$1]", RegexOptions.IgnoreCase);
            foreach (var block in Regex.Split(html, @"<(?:br|/?(?:p|div|h\d|li|ul|ol|tr|table))\b[^>]*>", RegexOptions.IgnoreCase))
            {
                var text = System.Net.WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(block, "<[^>]*>", ""), @"\s+", " ")).Trim();
                if (text.Length == 0) continue;
                var line = new ScreenNode(text, parent, depth, "Text \"" + text + "\"", new[] { text });
                nodes.Add(line);
                foreach (Match a in Regex.Matches(block, @"<a\b[^>]*href=['""]([^'""]*)['""][^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
                {
                    var label = System.Net.WebUtility.HtmlDecode(Regex.Replace(a.Groups[2].Value, "<[^>]*>", "")).Trim();
                    nodes.Add(new ScreenNode(new ScreenLink(web, System.Net.WebUtility.HtmlDecode(a.Groups[1].Value)), line, depth + 1, "Link \"" + label + "\"", new[] { label }));
                }
            }
        }

        static string Text(object o, string property) => o.GetType().GetProperty(property)?.GetValue(o) as string;

        static void WalkElement(Element e, ScreenNode parent, int depth, List<ScreenNode> nodes)
        {
            if (e is VisualElement ve && !ve.IsVisible) return;
            var shown = new List<string>();
            var names = new List<string>();
            foreach (var name in new[] { "Title", "Text", "Label", "Placeholder", "PlaceholderText", "Detail" })
            {
                var value = Text(e, name);
                if (e is Label l && name == "Text" && l.FormattedText != null) value = l.FormattedText.ToString();
                if (string.IsNullOrEmpty(value)) continue;
                shown.Add(name + "=\"" + value + "\"");
                names.Add(value);
            }
            var automationName = (string)e.GetValue(AutomationProperties.NameProperty);
            names.Add(automationName);
            names.Add(e.StyleId);
            names.Add(e.AutomationId);
            switch (e)
            {
                case Switch sw: shown.Add(sw.IsToggled ? "[on]" : "[off]"); break;
                case CheckBox cb: shown.Add(cb.IsChecked ? "[x]" : "[ ]"); break;
                case RadioButton rb: shown.Add((rb.IsChecked ? "(o) " : "( ) ") + rb.Content); names.Add(rb.Content?.ToString()); break;
                case Picker p: shown.Add("Selected=\"" + (p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "") + "\""); break;
                case DatePicker dp: shown.Add("Date=\"" + (string.IsNullOrWhiteSpace(dp.Format) ? "" : dp.Date.ToString(dp.Format)) + "\""); break;
                case TimePicker tp: shown.Add("Time=\"" + tp.Time + "\""); break;
            }
            if (shown.Count == 0 && !string.IsNullOrEmpty(automationName)) shown.Add("Name=\"" + automationName + "\"");
            if (e is VisualElement v && !v.IsEnabled) shown.Add("(disabled)");
            var node = new ScreenNode(e, parent, depth, string.Join(" ", new[] { e.GetType().Name }.Concat(shown)), names);
            nodes.Add(node);

            if (e is Page page)
                foreach (var item in page.ToolbarItems)
                    nodes.Add(new ScreenNode(item, node, depth + 1, "ToolbarItem Text=\"" + item.Text + "\"", new[] { item.Text, item.AutomationId, (string)item.GetValue(AutomationProperties.NameProperty) }));
            if (e is Label label && label.FormattedText != null)
                foreach (var span in label.FormattedText.Spans.Where(s => s.GestureRecognizers.Count > 0))
                    nodes.Add(new ScreenNode(new ScreenSpan(label, span), node, depth + 1, "Span Text=\"" + span.Text + "\"", new[] { span.Text }));

            switch (e)
            {
                case ListView list:
                    WalkRows(list, node, depth + 1, nodes);
                    break;
                case ItemsView items:
                    WalkRows(items, node, depth + 1, nodes);
                    break;
                default:
                    // A suggest box shows its suggestions under it.
                    if (e.GetType().Name == "AutoSuggestBox" && e.GetType().GetProperty("ItemsSource")?.GetValue(e) is IList suggestions)
                        for (var i = 0; i < suggestions.Count; i++)
                            nodes.Add(new ScreenNode(new ScreenRow(e, -1, i, suggestions[i], null), node, depth + 1, "Suggestion \"" + suggestions[i] + "\"", new[] { suggestions[i]?.ToString() }));
                    foreach (var child in ((IElementController)e).LogicalChildren.ToList()) WalkElement(child, node, depth + 1, nodes);
                    break;
            }
        }

        static void WalkRows(ListView list, ScreenNode parent, int depth, List<ScreenNode> nodes)
        {
            var rows = (ITemplatedItemsList<Cell>)list.TemplatedItems;
            if (list.IsGroupingEnabled)
                for (var g = 0; g < rows.Count; g++)
                {
                    var group = rows.GetGroup(g);
                    if (group.HeaderContent != null) WalkCell(new ScreenRow(list, g, -1, group.HeaderContent.BindingContext, group.HeaderContent), parent, depth, nodes);
                    for (var i = 0; i < group.Count; i++) WalkCell(new ScreenRow(list, g, i, group[i].BindingContext, group[i]), parent, depth, nodes);
                }
            else
                for (var i = 0; i < rows.Count; i++) WalkCell(new ScreenRow(list, -1, i, rows[i].BindingContext, rows[i]), parent, depth, nodes);
        }

        static void WalkCell(ScreenRow row, ScreenNode parent, int depth, List<ScreenNode> nodes)
        {
            var cell = (Cell)row.Content;
            var texts = new[] { Text(cell, "Text"), Text(cell, "Detail") }.Where(t => !string.IsNullOrEmpty(t)).ToArray();
            var node = new ScreenNode(row, parent, depth, (row.Index < 0 ? "Header" : "Row") + string.Concat(texts.Select(t => " \"" + t + "\"")), texts);
            nodes.Add(node);
            if (cell is ViewCell vc && vc.View != null) WalkElement(vc.View, node, depth + 1, nodes);
        }

        /// <summary>The rows of a CollectionView or CarouselView: their item template's content, made once per item, as a renderer would.</summary>
        static void WalkRows(ItemsView items, ScreenNode parent, int depth, List<ScreenNode> nodes)
        {
            if (items.ItemsSource == null || !items.ItemsSource.Cast<object>().Any())
            {
                // No rows: the empty view shows, in the list's binding context (the renderer adds it as a child).
                if (items.EmptyView is FView empty)
                {
                    if (empty.Parent == null) empty.Parent = items;
                    WalkElement(empty, parent, depth, nodes);
                }
                return;
            }
            var made = rowViews.GetOrCreateValue(items);
            // A grouped list shows each group's header (its GroupHeaderTemplate, bound to the group) before the group's rows.
            var flat = items is GroupableItemsView grouped && grouped.IsGrouped
                ? items.ItemsSource.Cast<object>().SelectMany(g => new[] { (item: g, header: grouped.GroupHeaderTemplate) }.Where(h => h.header != null)
                    .Concat(((IEnumerable)g).Cast<object>().Select(i => (item: i, header: (DataTemplate)null))))
                : items.ItemsSource.Cast<object>().Select(i => (item: i, header: (DataTemplate)null));
            var index = 0;
            foreach (var (item, header) in flat.ToList())
            {
                if (item == null) continue;
                if (!made.TryGetValue(item, out var content))
                {
                    var shown = header ?? items.ItemTemplate;
                    var template = shown is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : shown;
                    content = template?.CreateContent() is var c && c is FView view ? view : c is ViewCell cell ? cell.View : null;
                    if (content == null) { content = new Label { Text = item.ToString() }; }
                    content.BindingContext = item;
                    content.Parent = items;
                    made[item] = content;
                }
                if (header != null) { WalkElement(content, parent, depth, nodes); continue; }
                var node = new ScreenNode(new ScreenRow(items, -1, index++, item, content), parent, depth, "Row", Enumerable.Empty<string>());
                nodes.Add(node);
                WalkElement(content, node, depth + 1, nodes);
            }
        }
    }
}
