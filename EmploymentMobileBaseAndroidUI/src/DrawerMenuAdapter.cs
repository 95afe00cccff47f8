/*
 * Adapter for the navigation drawer list. It renders Header items as non-clickable upper-cased
 * section titles and other items as titled entries with an optional colour. It keeps the list
 * given at construction, or an empty one for null, and GetItems returns that same list instance.
 * Header rows report disabled through IsEnabled, which keeps them from producing item clicks.
 */
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;

using Employment.Mobile.Base.AndroidUI.Utilities;
using Employment.Mobile.Base.Portable;

using System.Linq;

namespace Employment.Mobile.Base.AndroidUI
{
    public class DrawerMenuAdapter : BaseAdapter<LinkItem>
    {
        private readonly Activity _context;
        private List<LinkItem> _listItems;

        public DrawerMenuAdapter(Activity context, List<LinkItem> items)
        {
            _context = context;
            _listItems = items ?? new List<LinkItem>();
        }

        public List<LinkItem> GetItems()
        {
            return _listItems;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override bool AreAllItemsEnabled()
        {
            return true;
        }

        public override bool IsEnabled(int position)
        {
            // Throws for a position outside the list, unlike the indexer.
            return _listItems[position].ItemType != ListItemType.Header;
        }

        public override int Count
        {
            get { return _listItems.Count; }
        }

        public override  LinkItem this[int position]
        {
            // ElementAtOrDefault yields null instead of throwing for an out-of-range position, and
            // DrawerBaseActivity.Item_Click checks for that null.
            get { return _listItems?.ElementAtOrDefault(position); }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A fresh view is inflated for every row and convertView is not reused; a null entry
            // returns convertView as it was passed in.
            LinkItem item = _listItems[position];
            if (item != null)
            {
                if (item.ItemType == ListItemType.Header)
                {
                    convertView = _context.LayoutInflater.Inflate(Resource.Layout.drawer_menu_header, null);
                    // Clearing clickability and the click listener keeps the header from reacting
                    // to touches, on top of IsEnabled returning false.
                    convertView.Clickable = false;
                    convertView.LongClickable = false;
                    convertView.SetOnClickListener(null);
                    convertView.FindViewById<TextView>(Resource.Id.list_item_section_text).Text = item.Title.ToUpper();
                }
                else
                {
                    convertView = _context.LayoutInflater.Inflate(Resource.Layout.drawer_menu_item, null);
                    
                    TextView textView = convertView.FindViewById<TextView>(Resource.Id.text1);
                    textView.Text = item.Title;
                    if (!string.IsNullOrEmpty(item.TitleColor))
                    {
                        // The colour name is resolved through ColorResources; a null or empty
                        // TitleColor keeps the layout's default colour.
                        textView.SetTextColor(ColorResources.GetColorResource(item.TitleColor));
                    }
                }
            }

            return convertView;
        }
    }
}
