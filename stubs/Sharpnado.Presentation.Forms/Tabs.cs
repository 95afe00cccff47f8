// Stands in for Sharpnado.Presentation.Forms' tabs (TabHostView, UnderlinedTabItem, ViewSwitcher).
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.CustomViews.Tabs
{
    /// <summary>A row of tabs, one column each; tapping a tab selects it.</summary>
    public class TabHostView : Grid
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
            nameof(SelectedIndex), typeof(int), typeof(TabHostView), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((TabHostView)b).UpdateSelection());

        public TabHostView()
        {
            ColumnSpacing = 0;
            Tabs.CollectionChanged += (s, e) => BuildTabs();
        }

        public ObservableCollection<UnderlinedTabItem> Tabs { get; } = new ObservableCollection<UnderlinedTabItem>();

        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

        void BuildTabs()
        {
            Children.Clear();
            ColumnDefinitions.Clear();
            foreach (var tab in Tabs)
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                if (!tab.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                {
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) => SelectedIndex = Tabs.IndexOf(tab);
                    tab.GestureRecognizers.Add(tap);
                }
                Children.Add(tab, ColumnDefinitions.Count - 1, 0);
            }
            UpdateSelection();
        }

        void UpdateSelection()
        {
            for (var i = 0; i < Tabs.Count; i++)
                Tabs[i].IsSelected = i == SelectedIndex;
        }
    }

    /// <summary>A tab with a label, underlined in SelectedTabColor while selected.</summary>
    public class UnderlinedTabItem : ContentView
    {
        public static readonly BindableProperty LabelProperty = Create(nameof(Label), typeof(string), null);
        public static readonly BindableProperty LabelSizeProperty = Create(nameof(LabelSize), typeof(double), 14d);
        public static readonly BindableProperty SelectedTabColorProperty = Create(nameof(SelectedTabColor), typeof(Color), Color.Black);
        public static readonly BindableProperty UnselectedLabelColorProperty = Create(nameof(UnselectedLabelColor), typeof(Color), Color.Gray);
        public static readonly BindableProperty UnderlineAllTabProperty = Create(nameof(UnderlineAllTab), typeof(bool), false);
        public static readonly BindableProperty IsSelectedProperty = Create(nameof(IsSelected), typeof(bool), false);

        readonly Label _label = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.CenterAndExpand };
        /// <summary>
        /// The underline is fixed at 3 units high here. Sharpnado's UnderlinedTabItem sets that
        /// height through its UnderlineHeight property.
        /// </summary>
        readonly BoxView _underline = new BoxView { HeightRequest = 3, VerticalOptions = LayoutOptions.End };
        readonly StackLayout _body;

        public UnderlinedTabItem()
        {
            _body = new StackLayout { Spacing = 0, Children = { _label, _underline } };
            Content = _body;
            Update();
        }

        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public double LabelSize { get => (double)GetValue(LabelSizeProperty); set => SetValue(LabelSizeProperty, value); }
        public Color SelectedTabColor { get => (Color)GetValue(SelectedTabColorProperty); set => SetValue(SelectedTabColorProperty, value); }
        public Color UnselectedLabelColor { get => (Color)GetValue(UnselectedLabelColorProperty); set => SetValue(UnselectedLabelColorProperty, value); }
        /// <summary>Underline the whole width of the tab rather than just its label.</summary>
        public bool UnderlineAllTab { get => (bool)GetValue(UnderlineAllTabProperty); set => SetValue(UnderlineAllTabProperty, value); }
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }

        static BindableProperty Create(string name, System.Type type, object defaultValue) => BindableProperty.Create(
            name, type, typeof(UnderlinedTabItem), defaultValue, propertyChanged: (b, o, n) => ((UnderlinedTabItem)b).Update());

        void Update()
        {
            if (_body == null)
                return;
            _label.Text = Label;
            _label.FontSize = LabelSize;
            _label.TextColor = IsSelected ? SelectedTabColor : UnselectedLabelColor;
            _underline.Color = SelectedTabColor;
            _underline.IsVisible = IsSelected;
            _body.HorizontalOptions = UnderlineAllTab ? LayoutOptions.Fill : LayoutOptions.Center;
        }
    }

    /// <summary>Shows only the child at SelectedIndex.</summary>
    public class ViewSwitcher : Grid
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
            nameof(SelectedIndex), typeof(int), typeof(ViewSwitcher), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((ViewSwitcher)b).ShowSelected(true));

        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        /// <summary>Fade the newly selected view in.</summary>
        public bool Animate { get; set; }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            ShowSelected(false);
        }

        void ShowSelected(bool switching)
        {
            for (var i = 0; i < Children.Count; i++)
            {
                var view = Children[i];
                var show = i == SelectedIndex;
                if (show && !view.IsVisible && switching && Animate)
                {
                    view.Opacity = 0;
                    view.IsVisible = true;
                    try { _ = view.FadeTo(1, 250); }
                    catch (System.InvalidOperationException) { view.Opacity = 1; } // no platform ticker
                }
                view.IsVisible = show;
            }
        }
    }
}
