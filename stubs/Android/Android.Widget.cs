// Part of the Android host stand-in: Android.Widget (text, buttons, images, layouts, lists and
// adapters, pickers, toolbars and toasts). List views make their rows from their adapter so a test
// can read them and tap one (PerformItemClick).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    /// <summary>
    /// Only Short exists here; Android also has Long (1), and the duration given to MakeText is
    /// ignored anyway.
    /// </summary>
    public enum ToastLength { Short = 0 }
    public enum ScrollState { Idle = 0, TouchScroll = 1 }

    /// <summary>A short message; the host keeps every one shown (AndroidHost.Toasts).</summary>
    public class Toast : Java.Lang.Object
    {
        Toast(string text) { Text = text; }
        /// <summary>The message (stand-in: readable by a test).</summary>
        public string Text { get; }
        public static Toast MakeText(Context context, string text, [GeneratedEnum] ToastLength duration) => new Toast(text);
        public void Show() => AndroidHost.ToastShown(this);
        public override string ToString() => Text;
    }

    public class TextView : View
    {
        string text = string.Empty;
        ISpanned formatted;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        /// <summary>Setting it raises TextChanged, as typing does.</summary>
        public string Text
        {
            get => text;
            set
            {
                var old = text;
                text = value ?? string.Empty;
                formatted = null;
                if (old != text) TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(text), 0, old.Length, text.Length));
            }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => (Java.Lang.ICharSequence)formatted ?? new Java.Lang.String(text);
            set { Text = value?.ToString(); formatted = value as ISpanned; }
        }

        public string Hint { get; set; }
        public string Error { get; set; }
        public GravityFlags Gravity { get; set; }
        public Typeface Typeface { get; set; }
        public Text.Method.IMovementMethod MovementMethod { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public int Length() => text.Length;
        public void SetTextColor(Color color) { }
        public void SetTextSize(ComplexUnitType unit, float size) { }
        /// <summary>
        /// Filters are dropped, so text set later is never cut or changed; on Android a
        /// LengthFilter, for one, truncates it.
        /// </summary>
        public void SetFilters(IInputFilter[] filters) { }
        public void SetMaxLines(int maxLines) { }

        /// <summary>The keyboard's Done/Next key (stand-in: a test presses it); true when a handler took it.</summary>
        public bool OnEditorAction(Views.InputMethods.ImeAction actionCode)
        {
            var args = new EditorActionEventArgs(actionCode);
            EditorAction?.Invoke(this, args);
            return args.Handled;
        }

        internal override void ApplyAttributes(XmlAttributeSet a)
        {
            base.ApplyAttributes(a);
            var t = a.Android("text");
            if (t != null) text = ResourceRegistry.Text(t);
            var hint = a.Android("hint");
            if (hint != null) Hint = ResourceRegistry.Text(hint);
        }

        internal override string DescribeText() => !string.IsNullOrEmpty(text) ? text : Hint ?? base.DescribeText();

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(Views.InputMethods.ImeAction actionId) { ActionId = actionId; }
            public bool Handled { get; set; }
            public Views.InputMethods.ImeAction ActionId { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Ignores the index; Android throws IndexOutOfBoundsException when it lies outside the
        /// text.
        /// </summary>
        public void SetSelection(int index) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
    }

    public class CheckedTextView : TextView
    {
        public CheckedTextView(Context context) : base(context) { }
        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool Checked { get; set; }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>What the view shows (stand-in: readable by a test).</summary>
        public int ImageResourceId { get; private set; }
        public Bitmap ImageBitmap { get; private set; }
        public Android.Net.Uri ImageUri { get; private set; }

        public void SetImageResource(int resId) => ImageResourceId = resId;
        public void SetImageBitmap(Bitmap bm) => ImageBitmap = bm;
        public void SetImageURI(Android.Net.Uri uri) => ImageUri = uri;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public bool Indeterminate { get; set; } = true;
        /// <summary>
        /// Not clamped here; Android keeps Progress between its minimum and Max.
        /// </summary>
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Orientation Orientation { get; set; }

        internal override void ApplyAttributes(XmlAttributeSet a)
        {
            base.ApplyAttributes(a);
            if (a.Android("orientation") == "vertical") Orientation = Orientation.Vertical;
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            /// <summary>
            /// The weight is dropped here; Android keeps it in the Weight field used to share out
            /// leftover space.
            /// </summary>
            public LayoutParams(int width, int height, float weight) : base(width, height) { }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    /// <summary>The stand-in Toolbar: InflateMenu adds an ActionMenuView holding each visible item's view (its app:actionLayout, or a text view).</summary>
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void SetContentInsetsAbsolute(int contentInsetLeft, int contentInsetRight) { }

        public void InflateMenu(int resId)
        {
            var menu = new Views.Menu();
            new MenuInflater(Context).Inflate(resId, menu);
            var bar = new ActionMenuView(Context);
            foreach (var item in menu.Items.Where(i => i.IsVisible))
            {
                var view = item.ActionView ?? new TextView(Context) { Id = item.ItemId, Text = item.Title };
                (view.Parent as ViewGroup)?.RemoveView(view);
                bar.AddView(view);
            }
            // Each call adds a further ActionMenuView here; Android inflates into the toolbar's
            // one menu, appending the items to it.
            AddView(bar);
        }
    }

    public class ActionMenuView : LinearLayout
    {
        public ActionMenuView(Context context) : base(context) { }

        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class PopupMenu : Java.Lang.Object { }

    // ------------------------------------------------------------------ adapters

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }

    public interface ISpinnerAdapter : IAdapter { }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Changed;
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(this[position]);
    }

    /// <summary>A list of items shown with a layout whose TextView (or android.R.id.text1) gets item.ToString().</summary>
    public class ArrayAdapter : BaseAdapter
    {
        readonly Context context;
        readonly int resource;
        internal readonly List<object> Objects;

        public ArrayAdapter(Context context, int textViewResourceId) : this(context, textViewResourceId, null) { }

        public ArrayAdapter(Context context, int textViewResourceId, System.Collections.IList objects)
        {
            this.context = context;
            resource = textViewResourceId;
            // Copies the list, so later changes to the caller's list are not seen; Android's
            // ArrayAdapter keeps and shows the very list it is given.
            Objects = objects == null ? new List<object>() : objects.Cast<object>().ToList();
        }

        public override int Count => Objects.Count;
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(Objects[position]);
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A resource of 0 gives a bare TextView here; Android tries to inflate it and throws.
            var view = convertView ?? (resource != 0 ? new LayoutInflater(context).Inflate(resource, parent, false) : new TextView(context));
            // Falling back to text1, and leaving the row blank when no TextView is found, differs
            // from Android, whose ArrayAdapter in this form throws IllegalStateException unless
            // the whole row view is a TextView.
            var text = view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
            if (text != null) text.Text = Objects[position]?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, objects?.ToList()) { }
        public new T GetItem(int position) => (T)Objects[position];
        public void Add(T @object) { Objects.Add(@object); NotifyDataSetChanged(); }
        public void Remove(T @object) { Objects.Remove(@object); NotifyDataSetChanged(); }
    }

    /// <summary>What a ListView's Adapter is once it has footer views, as on Android.</summary>
    public class HeaderViewListAdapter : Java.Lang.Object, IListAdapter
    {
        readonly IList<View> footers;
        /// <summary>
        /// Only footers are wrapped here; Android's wrapper also holds header views.
        /// </summary>
        internal HeaderViewListAdapter(IList<View> footers, IListAdapter adapter) { this.footers = footers; WrappedAdapter = adapter; }
        public IListAdapter WrappedAdapter { get; }
        int Inner => WrappedAdapter?.Count ?? 0;
        public int Count => Inner + footers.Count;
        /// <summary>
        /// Footer rows give null here; Android gives the data object passed to AddFooterView, which
        /// ListView here discards.
        /// </summary>
        public Java.Lang.Object GetItem(int position) => position < Inner ? WrappedAdapter.GetItem(position) : null;
        public long GetItemId(int position) => position < Inner ? WrappedAdapter.GetItemId(position) : -1;
        public View GetView(int position, View convertView, ViewGroup parent) => position < Inner ? WrappedAdapter.GetView(position, convertView, parent) : footers[position - Inner];
    }

    public interface IExpandableListAdapter { }

    public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        public abstract int GroupCount { get; }
        public abstract int GetChildrenCount(int groupPosition);
        public abstract Java.Lang.Object GetGroup(int groupPosition);
        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
        public abstract long GetGroupId(int groupPosition);
        public abstract long GetChildId(int groupPosition, int childPosition);
        public abstract bool HasStableIds { get; }
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);
    }

    // ------------------------------------------------------------------ adapter views

    /// <summary>A view showing an adapter's items as child views (remade when the data changes).</summary>
    public abstract class AdapterView : ViewGroup
    {
        IAdapter adapter;

        protected AdapterView(Context context) : base(context) { }

        internal IAdapter RawAdapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old) old.Changed -= Refresh;
                adapter = value;
                if (adapter is BaseAdapter a) a.Changed += Refresh;
                else if (adapter is HeaderViewListAdapter h && h.WrappedAdapter is BaseAdapter w) { w.Changed -= Refresh; w.Changed += Refresh; }
                Refresh();
            }
        }

        public int Count => adapter?.Count ?? 0;
        public int SelectedItemPosition { get; protected set; } = -1;

        public event EventHandler<ItemClickEventArgs> ItemClick;

        /// <summary>A tap on a row (stand-in: what a test calls).</summary>
        public bool PerformItemClick(int position)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(position));
            return true;
        }

        public void SetSelection(int position) => SelectedItemPosition = position;

        /// <summary>Makes one child view per item from the adapter.</summary>
        void Refresh()
        {
            RemoveAllViews();
            if (adapter == null) return;
            for (int i = 0; i < adapter.Count; i++)
            {
                // Every row is built at once and no view is ever passed back for reuse; Android
                // makes only the visible rows and recycles them.
                var v = adapter.GetView(i, null, this);
                if (v == null) continue;
                (v.Parent as ViewGroup)?.RemoveView(v);
                AddView(v);
            }
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }

    public abstract class AbsListView : AdapterView
    {
        IOnScrollListener scrollListener;
        protected AbsListView(Context context) : base(context) { }

        public void SetOnScrollListener(IOnScrollListener l) => scrollListener = l;

        /// <summary>A person scrolls to the end of the list (the scroll listener is told, as on a device).</summary>
        public void ScrollToEnd()
        {
            scrollListener?.OnScrollStateChanged(this, ScrollState.TouchScroll);
            scrollListener?.OnScroll(this, Math.Max(0, ChildCount - 1), 1, ChildCount);
            scrollListener?.OnScrollStateChanged(this, ScrollState.Idle);
        }

        public interface IOnScrollListener
        {
            void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount);
            void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState);
        }
    }

    public class ListView : AbsListView
    {
        readonly List<View> footers = new List<View>();
        IListAdapter inner;

        public ListView(Context context) : base(context) { }
        /// <summary>
        /// The attributes are not passed on here, so XML settings for the list are not applied as
        /// they are on Android.
        /// </summary>
        public ListView(Context context, IAttributeSet attrs) : base(context) { }
        public ListView(Context context, IAttributeSet attrs, int defStyle) : base(context) { }
        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(Application.Context) { }

        /// <summary>The adapter; wrapped in a HeaderViewListAdapter while footers are added, as on Android.</summary>
        public virtual IListAdapter Adapter
        {
            get => RawAdapter as IListAdapter;
            set { inner = value; Rewrap(); }
        }

        void Rewrap() => RawAdapter = footers.Count > 0 ? new HeaderViewListAdapter(footers, inner) : inner;

        public void AddFooterView(View v, Java.Lang.Object data, bool isSelectable) { footers.Add(v); Rewrap(); }
        /// <summary>
        /// Removing the last footer unwraps the adapter here; Android keeps returning the
        /// HeaderViewListAdapter.
        /// </summary>
        public bool RemoveFooterView(View v) { var r = footers.Remove(v); Rewrap(); return r; }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context, IAttributeSet attrs) : base(context) { }
        public IListAdapter Adapter { get => RawAdapter as IListAdapter; set => RawAdapter = value; }
        public void SetHorizontalSpacing(int horizontalSpacing) { }
        public void SetVerticalSpacing(int verticalSpacing) { }
    }

    public class Spinner : AdapterView
    {
        public Spinner(Context context, IAttributeSet attrs) : base(context) { }
        public ISpinnerAdapter Adapter
        {
            get => RawAdapter as ISpinnerAdapter;
            set { RawAdapter = value; SelectedItemPosition = (value?.Count ?? 0) > 0 ? 0 : -1; }
        }
    }

    public class ExpandableListView : ListView
    {
        public ExpandableListView(Context context, IAttributeSet attrs) : base(context) { }
        /// <summary>
        /// Nothing expands here and the answer is always true; Android returns false when the group
        /// was already expanded.
        /// </summary>
        public bool ExpandGroup(int groupPosition) => true;
    }

    // ------------------------------------------------------------------ pickers and search

    public class DatePicker : FrameLayout
    {
        DateTime date = DateTime.Today;
        public DatePicker(Context context) : base(context) { }

        public int Year => date.Year;
        /// <summary>0-based, as on Android.</summary>
        public int Month => date.Month - 1;
        public int DayOfMonth => date.Day;
        public long MinDate { get; set; }
        public long MaxDate { get; set; }
        public bool CalendarViewShown { get; set; }

        /// <summary>The picked date (Xamarin's DateTime property; a test sets it to pick).</summary>
        public DateTime DateTime { get => date; set => date = value.Date; }

        /// <summary>
        /// The listener is ignored, so nothing is told of later changes; Android calls it whenever
        /// the date changes, and also keeps the date within MinDate and MaxDate, which are not
        /// applied here.
        /// </summary>
        public void Init(int year, int monthOfYear, int dayOfMonth, IOnDateChangedListener onDateChangedListener) => date = new DateTime(year, monthOfYear + 1, dayOfMonth);

        public interface IOnDateChangedListener { }
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { }
        /// <summary>The picked time (a test sets it to pick).</summary>
        public int Hour { get; set; }
        public int Minute { get; set; }
    }

    public class NumberPicker : LinearLayout
    {
        public NumberPicker(Context context) : base(context) { }
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public void SetDisplayedValues(string[] displayedValues) { }
    }

    public class SearchView : LinearLayout
    {
        public SearchView(Context context) : base(context) { }

        public interface IOnQueryTextListener
        {
            bool OnQueryTextChange(string newText);
            bool OnQueryTextSubmit(string query);
        }
    }
}
