/*
 * A vertical checklist built from a LinearLayout that holds one CheckedTextView per entry. Entries
 * can be loaded as plain strings or as AdwCode objects, whose descriptions become the labels. The
 * code array is kept so that checked and disabled rows can be read and written as codes instead of
 * positions. The checked and disabled state lives in the child views themselves, and indexes mean
 * child positions in load order.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Employment.Mobile.Base.Portable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Employment.Mobile.Base.AndroidUI
{
    public class MultipleChoiceListView : LinearLayout
    {
        #region Properties
        private AdwCode[] adwList;
        #endregion

        #region Constructor
        public MultipleChoiceListView(Context context) : base(context)
        { }
        public MultipleChoiceListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected MultipleChoiceListView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public MultipleChoiceListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        #endregion

        #region Methods
        public void LoadList(string[] values)
        {
            // Each load starts from an empty layout, so earlier checked and disabled states are
            // lost.
            this.RemoveAllViews();
            var li = this.Context.GetSystemService("layout_inflater") as LayoutInflater;

            for (int i = 0; i < values.Length; i++)
            {
                var x = values[i];
                // The row layout must have a CheckedTextView as its root; otherwise cb is null and
                // setting Text throws.
                var cb = li.Inflate(Resource.Layout.list_item_multiple_choice, null) as CheckedTextView;
                cb.Text = x;
                cb.Click += checkbox_Click;
                cb.SetBackgroundAlternative(i);
                this.AddView(cb);
            }
        }

        public Int32[] SelectedIndexes
        {
            get
            {
                var indexes = new List<int>();

                // Children that are not CheckedTextViews are skipped, but their positions still
                // count.
                for (int i = 0; i < this.ChildCount; i++)
                {
                    var child = this.GetChildAt(i) as CheckedTextView;
                    if (child != null && child.Checked)
                    {
                        indexes.Add(i);
                    }
                }

                return indexes.ToArray();
            }
            set
            {
                if (value != null)
                {
                    for (int i = 0; i < this.ChildCount; i++)
                    {
                        var child = this.GetChildAt(i) as CheckedTextView;
                        if (child != null)
                        {
                            // Listed positions become checked and every other row unchecked;
                            // numbers outside the child range are ignored, and a null value
                            // changes nothing. For example, {0, 2} over four rows checks rows 0
                            // and 2 and clears rows 1 and 3.
                            child.Checked = value.Contains(i);
                        }
                    }
                }
            }
        }
        public Int32[] DisabledIndexes
        {
            get
            {
                var indexes = new List<int>();

                for (int i = 0; i < this.ChildCount; i++)
                {
                    if (!this.GetChildAt(i).Enabled)
                    {
                        indexes.Add(i);
                    }
                }

                return indexes.ToArray();
            }
            set
            {
                if (value != null)
                {
                    for (int i = 0; i < this.ChildCount; i++)
                    {
                        // Same rule as SelectedIndexes but applied to Enabled, and to every child
                        // whatever its type.
                        this.GetChildAt(i).Enabled = !value.Contains(i);
                    }
                }
            }
        }
        public void LoadAdw(AdwCode[] values)
        {
            // The code array keeps the same order as the rows, which is what lets a row position
            // map back to its code.
            adwList = values;
            var items = adwList.Select(code => code.Description).ToArray();
            LoadList(items);
        }

        public string[] SelectedAdwCodes
        {
            get
            {
                // Depends on LoadAdw having run; before that, the stored code list passed here is
                // null.
                return this.SelectedIndexes.ConvertIndexesToAdwCodes(this.adwList);
            }
            set
            {
                if (value != null)
                {
                    this.SelectedIndexes = value.ConvertAdwCodesToIndexes(this.adwList);
                }
            }
        }

        public string[] DisabledAdwCodes
        {
            get
            {
                return this.DisabledIndexes.ConvertIndexesToAdwCodes(this.adwList);
            }
            set
            {
                if (value != null)
                {
                    // Codes are turned into positions against the list from LoadAdw, then applied
                    // through DisabledIndexes; a null array leaves the current state untouched.
                    this.DisabledIndexes = value.ConvertAdwCodesToIndexes(this.adwList);
                }
            }
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Each tap inverts the tapped row's current check state.
        /// </summary>
        void checkbox_Click(object sender, EventArgs e)
        {
            (sender as CheckedTextView).Checked = !(sender as CheckedTextView).Checked;
        }
        #endregion
    }
}
