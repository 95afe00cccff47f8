/*
 * List adapter for LinkItems grouped under Header rows. Each link row gets an icon, either a font
 * glyph or an image, plus its title and a background chosen by its index within its section.
 * Section starts are collected into sectionList as header rows pass through GetView, and
 * PositionInSection measures a link's distance from the nearest earlier start. Headers are
 * disabled through IsEnabled, so only link rows can be selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Views;
using Android.Widget;

using Employment.Mobile.Base.AndroidUI.Utilities;
using Employment.Mobile.Base.Portable;
using JoanZapata.XamarinIconify.Widget;

namespace Employment.Mobile.Base.AndroidUI
{
    public class LinkListAdapter : BaseAdapter<LinkItem>
    {
        Activity context;
        List<LinkItem> listItems;
        /// <summary>
        /// Sorted, duplicate-free positions of the first row after each header rendered so far; it
        /// only grows, and headers not yet rendered are not counted.
        /// </summary>
        private List<int> sectionList = new List<int>();

        public LinkListAdapter(Activity context, List<LinkItem> links)
        {
            this.context = context;
            if (links == null)
            {
                listItems = new List<LinkItem>(0);
            }
            else
            {
                listItems = links;
            }
        }

        public override int Count
        {
            get { return listItems.Count; }
        }

        public int PositionInSection(int position)
        {
            // Example: headers at 0 and 4 rendered give [1, 5]; position 6 maps to 6 - 5 = 1 and
            // position 2 to 1. With no start at or before the position, LastOrDefault gives 0 and
            // the position itself is returned.
            int sectionPos = sectionList.LastOrDefault(p => p <= position);
            return (position - sectionPos);
        }

        public override LinkItem this[int position]
        {
            get { return listItems[position]; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override bool AreAllItemsEnabled()
        {
            // False because header rows are disabled, as IsEnabled reports.
            return false;
        }

        public override bool IsEnabled(int position)
        {
            return listItems[position].ItemType != ListItemType.Header;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            LinkItem item = listItems[position];

            View view = null; 
            if(item.ItemType == ListItemType.Header)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.drawer_menu_header, null);
                view.FindViewById<TextView>(Resource.Id.list_item_section_text).Text = item.Title;
                // BinarySearch returns the bitwise complement of the insertion point when the
                // value is missing, so inserting at ~sectionIndex keeps the list sorted, and a
                // header rendered twice adds nothing.
                int sectionIndex = sectionList.BinarySearch(position + 1);
                if (sectionIndex < 0)
                {
                    sectionList.Insert(~sectionIndex, position + 1);
                }
            }
            else
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.link_list_item, null);
                string spaces = string.Empty;
                // Whitespace-only colours count as absent here.
                bool setTextColor = !string.IsNullOrWhiteSpace(item.TitleColor);

                if (!string.IsNullOrEmpty(item.IconImageName))
                {
                    ImageView imgView = view.FindViewById<ImageView>(Resource.Id.icon);
                    // https://fontawesome.com/
                    if(item.IconImageName.StartsWith("fa-", StringComparison.Ordinal))
                    {
                        IconTextView iconTextView = view.FindViewById<IconTextView>(Resource.Id.itvLinkedListIcon);
                        iconTextView.Text =  "{" + item.IconImageName + (setTextColor ? " " + item.TitleColor : string.Empty) + "}";
                        iconTextView.Visibility = ViewStates.Visible;
                        // These spaces are put in front of the title, leaving room for the glyph
                        // before the text.
                        spaces = "         ";
                        // The colour then goes only to the glyph, so the title keeps its default
                        // colour.
                        if (setTextColor)
                        {
                            setTextColor = false;
                        }
                    }
                    else
                    {
                        // Other names resolve through GetImageUri to an image, and the image view
                        // is made visible only on this branch.
                        var imgUri = context.GetImageUri(item.IconImageName);
                        imgView.SetImageURI(imgUri);
                        imgView.Visibility = ViewStates.Visible;
                    }
                }

                TextView textView = view.FindViewById<TextView>(Resource.Id.text1);
                textView.Text = spaces + item.Title;
                if (setTextColor)
                {
                    textView.SetTextColor(Employment.Mobile.Base.AndroidUI.Utilities.ColorResources.GetColorResource(item.TitleColor));
                }

                // Depends on sectionList already holding the header above this row; otherwise the
                // index counts from the top of the list.
                view.SetBackgroundAlternative(PositionInSection(position));
            }

            return view;
        }
    }
}
