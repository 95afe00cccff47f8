// Stands in for Sharpnado.Presentation.Forms' HorizontalListView: a horizontally scrolling row of templated items.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.RenderedViews
{
    public enum SnapStyle
    {
        None,
        Start,
        Center
    }

    /// <summary>
    /// Builds one view per item of ItemsSource from ItemTemplate (a ViewCell's View or a View),
    /// ItemWidth by ItemHeight, ItemSpacing apart, and rebuilds when the collection changes.
    /// </summary>
    public class HorizontalListView : ScrollView
    {
        public static readonly BindableProperty ItemsSourceProperty = Create(nameof(ItemsSource), typeof(IEnumerable), null);
        public static readonly BindableProperty ItemTemplateProperty = Create(nameof(ItemTemplate), typeof(DataTemplate), null);
        public static readonly BindableProperty ItemWidthProperty = Create(nameof(ItemWidth), typeof(int), 0);
        public static readonly BindableProperty ItemHeightProperty = Create(nameof(ItemHeight), typeof(int), 0);
        public static readonly BindableProperty ItemSpacingProperty = Create(nameof(ItemSpacing), typeof(int), 0);
        public static readonly BindableProperty CollectionPaddingProperty = Create(nameof(CollectionPadding), typeof(Thickness), default(Thickness));
        public static readonly BindableProperty SnapStyleProperty = BindableProperty.Create(
            nameof(SnapStyle), typeof(SnapStyle), typeof(HorizontalListView), SnapStyle.None);

        readonly StackLayout _row = new StackLayout { Orientation = StackOrientation.Horizontal };
        INotifyCollectionChanged _observed;

        public HorizontalListView()
        {
            Orientation = ScrollOrientation.Horizontal;
            Content = _row;
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int ItemWidth { get => (int)GetValue(ItemWidthProperty); set => SetValue(ItemWidthProperty, value); }
        public int ItemHeight { get => (int)GetValue(ItemHeightProperty); set => SetValue(ItemHeightProperty, value); }
        public int ItemSpacing { get => (int)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
        public Thickness CollectionPadding { get => (Thickness)GetValue(CollectionPaddingProperty); set => SetValue(CollectionPaddingProperty, value); }
        /// <summary>Where scrolling comes to rest; the row here scrolls freely whatever is set.</summary>
        public SnapStyle SnapStyle { get => (SnapStyle)GetValue(SnapStyleProperty); set => SetValue(SnapStyleProperty, value); }

        static BindableProperty Create(string name, System.Type type, object defaultValue) => BindableProperty.Create(
            name, type, typeof(HorizontalListView), defaultValue, propertyChanged: (b, o, n) => ((HorizontalListView)b).Build());

        /// <summary>
        /// Every property change and every collection change rebuilds the whole row, recreating a
        /// view for each item at once. Sharpnado's HorizontalListView instead shows items through a
        /// native recycling list, RecyclerView on Android and UICollectionView on iOS.
        /// </summary>
        void Build()
        {
            if (_observed != null)
                _observed.CollectionChanged -= OnCollectionChanged;
            _observed = ItemsSource as INotifyCollectionChanged;
            if (_observed != null)
                _observed.CollectionChanged += OnCollectionChanged;

            _row.Spacing = ItemSpacing;
            _row.Padding = CollectionPadding;
            _row.Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                var view = content as View ?? (content as ViewCell)?.View;
                if (view == null)
                    continue;
                if (content is ViewCell cell)
                    cell.BindingContext = item;
                view.BindingContext = item;
                if (ItemWidth > 0)
                    view.WidthRequest = ItemWidth;
                if (ItemHeight > 0)
                    view.HeightRequest = ItemHeight;
                _row.Children.Add(view);
            }
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Build();
    }
}
