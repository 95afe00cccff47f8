/*
 * Shows a list of strings, each row with a title and an optional image button. A tap on the button
 * reports the row position through the supplied callback. A null callback hides the button on
 * every row.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    public class ListWithButtonAdapter : BaseAdapter<string>
    {
        private readonly Activity context;
        private List<string> items;
        private int iconResourceId;
        private System.Action<int> iconClicked;

        public ListWithButtonAdapter(Activity context, List<string> items, System.Action<int> iconClicked)
        {
            this.context = context;
            this.items = items;
            this.iconClicked = iconClicked;
        }

        /// <summary>
        /// A positive icon resource id replaces the button's background; the other constructor
        /// leaves it at 0, which keeps the layout's own background.
        /// </summary>
        public ListWithButtonAdapter(Activity context, List<string> items, int iconResourceId, System.Action<int> iconClicked)
        {
            this.context = context;
            this.items = items;
            this.iconResourceId = iconResourceId;
            this.iconClicked = iconClicked;
        }

        public override long GetItemId(int position)
        {
            // Row ids are just positions, so they change when items shift.
            return position;
        }

        public override string this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];
            bool isNewView = convertView == null;

            if (convertView == null)
            {
                convertView = context.LayoutInflater.Inflate(Resource.Layout.ListItemWithButton, null);
            }

            var txtTitle = convertView.FindViewById<TextView>(Resource.Id.txtTitle);
            var btnClickable = convertView.FindViewById<ImageButton>(Resource.Id.ibClickable);

            bool showList = true;
            if (iconClicked == null)
            {
                showList = false;
            }

            if (showList)
            {
                if (this.iconResourceId > 0)
                {
                    btnClickable.SetBackgroundResource(this.iconResourceId);
                }

                btnClickable.Visibility = ViewStates.Visible;
                // The position is stored on the button on every bind, but the click handler is
                // attached only when the view is new. The handler reads the Tag at tap time, so a
                // reused view reports its current row. For example, a view made for row 0 and
                // rebound to row 5 calls iconClicked(5), and handlers do not pile up across
                // reuses.
                btnClickable.Tag = position;

                if (isNewView)
                {
                    btnClickable.Click += (sender, args) =>
                        {
                            var push = (int)((ImageButton)sender).Tag;
                            iconClicked(push);
                        };
                }
            }
            else
            {
                // Gone takes the button out of the row's layout.
                btnClickable.Visibility = ViewStates.Gone;
            }

            txtTitle.Text = item;

            return convertView;
        }
    }
}
