// The device's part: what a person's finger and keyboard do on the screen shown. It finds the
// thing a person names (by its text, title, placeholder, hint, label, automation name or x:Name)
// on the top screen (the top dialog or popup first) and goes through that thing's own handlers,
// as a tap or the keyboard would. Call on the main thread (AndroidHost.Run).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Host;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using AView = Android.Views.View;

namespace Employment.Mobile.Launcher
{
    public static class Finger
    {
        /// <summary>What the screen shows on top: the top dialog (of the top activity: another's is under it), else the top popup, else the top activity.</summary>
        public static object TopScreen =>
            (object)AndroidHost.Dialogs.LastOrDefault(d => d.IsShowing && (d.OwnerActivity == null || d.OwnerActivity == AndroidHost.TopActivity)) ?? (object)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? AndroidHost.TopActivity;

        /// <summary>Taps what is called TEXT: a button, row, tab, toolbar or menu item, switch, check box, link (of a label or a web page), or a view with a tap handler.</summary>
        public static string Tap(string text)
        {
            var node = Find(text, n => Tappable(n) != null);
            var target = Tappable(node);
            switch (target)
            {
                case Android.Views.MenuItem item when item.ActionView != null:
                    // An item shown as a view of its own takes the touch itself.
                    foreach (var action in new[] { Android.Views.MotionEventActions.Down, Android.Views.MotionEventActions.Up })
                        item.ActionView.DispatchTouchEvent(Android.Views.MotionEvent.Obtain(0, 0, action, 0, 0, 0));
                    break;
                case Android.Views.MenuItem item:
                    AndroidHost.PressMenuItem(item.ItemId);
                    break;
                case ScreenRow row when row.List is ListView list:
                    if (row.Group >= 0) list.NotifyRowTapped(row.Group, row.Index, (Cell)row.Content);
                    else list.NotifyRowTapped(row.Index, (Cell)row.Content);
                    break;
                case ScreenRow row when row.List is SelectableItemsView items && items.SelectionMode == SelectionMode.Multiple:
                    // A tap toggles the row in a multiple selection.
                    if (!items.SelectedItems.Remove(row.Item)) items.SelectedItems.Add(row.Item);
                    break;
                case ScreenRow row when row.List is SelectableItemsView items:
                    items.SelectedItem = row.Item;
                    break;
                case ScreenRow row:
                    // A suggestion of a suggest box.
                    row.List.GetType().GetMethod("SendSuggestionChosen").Invoke(row.List, new[] { row.Item });
                    break;
                case ScreenLink link:
                    link.WebView.Navigate(link.Href);
                    break;
                case ScreenSpan span:
                    foreach (var tap in span.Span.GestureRecognizers.OfType<TapGestureRecognizer>()) tap.SendTapped(span.Label);
                    break;
                case Button button:
                    button.SendClicked();
                    break;
                case ImageButton button:
                    button.SendClicked();
                    break;
                case ToolbarItem item:
                    ((IMenuItemController)item).Activate();
                    break;
                case Switch sw:
                    sw.IsToggled = !sw.IsToggled;
                    break;
                case CheckBox box:
                    box.IsChecked = !box.IsChecked;
                    break;
                case RadioButton radio:
                    radio.IsChecked = true;
                    break;
                case Xamarin.Forms.View view:
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped(view);
                    break;
                case (Android.Widget.AdapterView list, int position):
                    list.PerformItemClick(position);
                    break;
                case AView view:
                    view.PerformClick();
                    break;
            }
            return "tapped " + node.Line.Trim();
        }

        /// <summary>Types VALUE into the entry, editor, search bar, suggest box or EditText called TEXT, then ends the input as the keyboard does.</summary>
        public static string Type(string text, string value)
        {
            var node = Find(text, n => n.Target is InputView || n.Target is SearchBar || n.Target is Android.Widget.EditText || n.Target.GetType().Name == "AutoSuggestBox");
            switch (node.Target)
            {
                case SearchBar bar:
                    bar.Text = value;
                    bar.OnSearchButtonPressed();
                    break;
                case Entry entry:
                    Focus(entry, true);
                    entry.Text = value;
                    entry.SendCompleted();
                    Focus(entry, false);
                    break;
                case Editor editor:
                    Focus(editor, true);
                    editor.Text = value;
                    Focus(editor, false);
                    editor.SendCompleted();
                    break;
                case Android.Widget.EditText edit:
                    edit.RequestFocus();
                    edit.Text = value;
                    edit.OnEditorAction(Android.Views.InputMethods.ImeAction.Done);
                    break;
                case Element box:
                    // A suggest box: typed, then the keyboard's Enter submits the query.
                    box.GetType().GetMethod("SendUserInput").Invoke(box, new object[] { value });
                    box.GetType().GetMethod("SendQuerySubmitted").Invoke(box, null);
                    break;
            }
            return "typed into " + node.Line.Trim();
        }

        /// <summary>Picks VALUE in the picker, date picker or time picker called TEXT (a date as the device's locale writes it).</summary>
        public static string Pick(string text, string value)
        {
            var node = Find(text, n => n.Target is Picker || n.Target is DatePicker || n.Target is TimePicker);
            switch (node.Target)
            {
                case Picker picker:
                    var items = picker.Items.ToList();
                    var index = items.IndexOf(value);
                    if (index < 0) index = items.FindIndex(i => string.Equals(i, value, StringComparison.CurrentCultureIgnoreCase));
                    if (index < 0) index = items.FindIndex(i => i?.IndexOf(value, StringComparison.CurrentCultureIgnoreCase) >= 0);
                    if (index < 0) throw new InvalidOperationException("no \"" + value + "\" among " + string.Join(", ", items));
                    picker.SelectedIndex = index;
                    break;
                case DatePicker date:
                    date.Date = DateTime.Parse(value, CultureInfo.CurrentCulture).Date;
                    break;
                case TimePicker time:
                    time.Time = DateTime.Parse(value, CultureInfo.CurrentCulture).TimeOfDay;
                    break;
            }
            return "picked " + value + " in " + node.Line.Trim();
        }

        /// <summary>
        /// The first thing on the top screen that fits and whose name (else label: the text of the
        /// label just before it) is TEXT; else whose name (else label) is TEXT in another case;
        /// else contains it. A thing's own name comes first, as a label may stand before another input.
        /// </summary>
        static ScreenNode Find(string text, Func<ScreenNode, bool> fits)
        {
            var nodes = ScreenNode.Walk(TopScreen).ToList();
            var named = nodes.Select((n, i) => (node: n, label: LabelBefore(nodes, i))).Where(x => fits(x.node)).ToList();
            var found = new Func<string, bool>[] { n => n == text, n => string.Equals(n, text, StringComparison.CurrentCultureIgnoreCase), n => n.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0 }
                .SelectMany(matches => new[] { named.FirstOrDefault(x => x.node.Names.Any(matches)).node, named.FirstOrDefault(x => x.label.Any(matches)).node })
                .FirstOrDefault(n => n != null);
            return found ?? throw new InvalidOperationException("nothing called \"" + text + "\" here");
        }

        /// <summary>A form's label: the text of the Forms label or Android text view shown just before an input, a switch or a check box (a mark such as "*" or an icon is passed over).</summary>
        static string[] LabelBefore(System.Collections.Generic.List<ScreenNode> nodes, int index)
        {
            var target = nodes[index].Target;
            if (!(target is InputView || target is Picker || target is DatePicker || target is TimePicker || target is Switch || target is CheckBox || target is Android.Widget.EditText))
                return new string[0];
            for (var i = index - 1; i >= 0; i--)
            {
                if (nodes[i].Target is Label label && (label.Text ?? label.FormattedText?.ToString() ?? "").Any(char.IsLetterOrDigit)) return new[] { label.Text ?? label.FormattedText?.ToString() };
                if (nodes[i].Target is Android.Widget.TextView view && !(view is Android.Widget.EditText)) return new[] { view.Text };
                if (nodes[i].Target is InputView || nodes[i].Target is Android.Widget.EditText) break;
            }
            return new string[0];
        }

        /// <summary>What takes a tap on this node: the node itself, or the nearest of its ancestors that handles taps.</summary>
        static object Tappable(ScreenNode node)
        {
            foreach (var n in new[] { node }.Concat(node.Ancestors()))
            {
                switch (n.Target)
                {
                    case Android.Views.MenuItem _:
                    case ScreenSpan _:
                    case ScreenLink _:
                    case Button _:
                    case ImageButton _:
                    case ToolbarItem _:
                    case Switch _:
                    case CheckBox _:
                    case RadioButton _:
                        return n.Target;
                    case ScreenRow row when row.List is ListView || row.List is SelectableItemsView s && s.SelectionMode != SelectionMode.None || row.Content == null:
                        return row;
                    case Xamarin.Forms.View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                        return view;
                    case AView view when view.HasOnClickListeners:
                        return view;
                    case AView view when view.Parent is Android.Widget.AdapterView list:
                        for (var i = 0; i < list.ChildCount; i++)
                            if (list.GetChildAt(i) == view) return (list, i);
                        break;
                }
            }
            return null;
        }

        /// <summary>Focuses or unfocuses an input as the keyboard does (Focused / Unfocused are raised).</summary>
        static void Focus(VisualElement element, bool focused)
        {
            ((IVisualElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);
        }
    }
}
