/*
 * Binds a flat list to Android views by asking an ICustomListController for the row count and for
 * the content of each row. GetView reuses recycled rows: a new row is inflated once and paired
 * with a fresh T item view, which receives the layout and colours, and the pair is kept in the
 * view's Tag. A recycled row takes its item view back from the Tag. Every call then sets the row
 * index and lets the controller fill the row.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.Base.AndroidUI
{
    public class CustomArrayAdapter<T, U> : ArrayAdapter where T : Java.Lang.Object, ICustomArrayAdapterItemView, U, new()
    {
        #region Properties        
        /// <summary>
        /// The row count comes from the controller, not from the base adapter's own item list,
        /// which this class never fills.
        /// </summary>
        public override int Count
        {
            get
            {
                return controller.ItemCount;
            }
        }

        public Color? TextColor { get; set; }

        public Color? BackgroundColor { get; set; }

        /// <summary>
        /// The constructor sets this to true; while it is on, rows alternate grey and white by
        /// position.
        /// </summary>
        public bool IsAlternateBackgroundColor { get; set; }
        #endregion

        #region Global Variables
        private ICustomListController<U> controller;
        private readonly Activity context;
        private int textViewLayoutResourceId;
        #endregion

        #region Constructor
        public CustomArrayAdapter(Activity context, ICustomListController<U> controller, int textViewResourceId) : base(context, textViewResourceId)
        {
            IsAlternateBackgroundColor = true;
            this.context = context;
            this.controller = controller;
            this.textViewLayoutResourceId = textViewResourceId;
        }
        #endregion

        #region Methods
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            // T must be a Java object so it can be stored in the view's Tag, and must also be a U
            // so the controller can fill it.
            T lvi = null;

            if (view == null)
            {
                view = this.context.LayoutInflater.Inflate(this.textViewLayoutResourceId, null);
                lvi = new T();                
                lvi.Layout = view;

                if (lvi != null)
                {
                    // Colours are copied only when a row is first inflated, so changing them later
                    // reaches only rows created after the change.
                    lvi.BackgroundColor = this.BackgroundColor;
                    lvi.TextColor = this.TextColor;

                    lvi.SetLayoutDisplay();
                }

                view.Tag = lvi;
            }
            else
            {
                lvi = view.Tag as T;
            }

            // The index is set on every call, because a recycled item view still carries the
            // position of the row it showed before.
            lvi.ItemIndex = position;
            this.controller.DisplayItem(position, lvi);

            if (this.IsAlternateBackgroundColor)
            {
                view.SetBackgroundAlternative(position);
            }

            return view;
        }
        #endregion
    }
}
