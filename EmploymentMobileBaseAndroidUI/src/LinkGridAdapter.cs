/*
 * Grid adapter that shows LinkItems as cells with an optional image icon and a title. Header items
 * are dropped at construction unless the list holds nothing but headers, so section titles do not
 * appear among ordinary link cells.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;

using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.Base.AndroidUI
{
    public class LinkGridAdapter : BaseAdapter<LinkItem>
    {
        Activity context;
        List<LinkItem> listItems;

        public LinkGridAdapter(Activity context, List<LinkItem> links)
        {
            this.context = context;
            if (links == null)
            {
                listItems = new List<LinkItem>(0);
            }
            else
            {
                // Example: [Header, A, B] becomes a new list [A, B]; a list of only headers, or an
                // empty one, is kept as the very instance the caller passed.
                if (links.Any(item => item.ItemType != ListItemType.Header))
                {
                    listItems = links.Where(item => item.ItemType != ListItemType.Header).ToList();
                }
                else
                {
                    listItems = links;
                }
            }
        }

        public override int Count
        {
            get { return listItems.Count; }
        }

        public override LinkItem this[int position]
        {
            // Throws for an out-of-range position.
            get { return listItems[position]; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Builds the cell for a position; inflating against parent without attaching gives the
        /// cell the grid's layout parameters, and the grid itself adds the returned view.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            LinkItem item = listItems[position];

            // A fresh view is inflated for each item, as in LinkListAdapter. The icon is set only
            // when IconImageName is non-empty, and the title colour only when TitleColor is non-empty.
            convertView = context.LayoutInflater.Inflate(Resource.Layout.link_grid_item, parent, false);

            if(!string.IsNullOrEmpty(item.IconImageName))
            {
                // The icon name is turned into a URI by GetImageUri on the activity and loaded
                // into the icon view; without a name the layout's own image stays.
                var imgUri = context.GetImageUri(item.IconImageName);
                ImageView imgView = convertView.FindViewById<ImageView>(Resource.Id.icon);
                imgView.SetImageURI(imgUri);
            }

            TextView textView = convertView.FindViewById<TextView>(Resource.Id.text1);
            textView.Text = item.Title;
            if(!string.IsNullOrEmpty(item.TitleColor))
            {
                textView.SetTextColor(Employment.Mobile.Base.AndroidUI.Utilities.ColorResources.GetColorResource(item.TitleColor));
            }
            return convertView;
        }
    }
}
