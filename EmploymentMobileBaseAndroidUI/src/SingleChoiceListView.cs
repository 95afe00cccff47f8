/*
 * Builds one checkable row per string and keeps the selected and disabled rows as child indexes.
 * Taps and the index setter both go through SetSelectedIndex, which unchecks the old row before
 * checking the new one. LoadAdw keeps the code array so that row i stands for code i, and the
 * code-based properties convert between codes and these indexes. Rows must be loaded before
 * selecting or disabling, since both act only on existing children.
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
    /// <summary>
    /// Vertical list where at most one row is checked; -1 means nothing is selected.
    /// </summary>
    public class SingleChoiceListView : LinearLayout
    {
        #region Properties
        /// <summary>
        /// Child index of the checked row; LoadList resets it to -1 each time it rebuilds the rows.
        /// </summary>
        private int _SelectedIndex = -1;
        /// <summary>
        /// Set only by LoadAdw; position i matches row i, which the code-based properties rely on.
        /// </summary>
        private AdwCode[] adwList;
        #endregion

        #region Constructor
        public SingleChoiceListView(Context context) : base(context)
        { }
        public SingleChoiceListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SingleChoiceListView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public SingleChoiceListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        #endregion

        #region Methods
        public void LoadList(string[] values)
        {
            // Rebuilding drops the old rows and their checked state, so the stored selection is
            // reset to match.
            this.RemoveAllViews();
            this._SelectedIndex = -1;
            var li = this.Context.GetSystemService("layout_inflater") as LayoutInflater;

            for (int i = 0; i < values.Length; i++)
            {
                var x = values[i];
                // The inflated layout must have a CheckedTextView at its root.
                var cb = li.Inflate(Resource.Layout.list_item_single_choice, null) as CheckedTextView;
                cb.Text = x;
                cb.Click += checkbox_Click;
                // The row index is passed so the background can vary with position.
                cb.SetBackgroundAlternative(i);
                this.AddView(cb);
            }
        }

        public Int32 SelectedIndex
        {
            get
            {
                return this._SelectedIndex;
            }
            set
            {
                SetSelectedIndex(value);
            }
        }
        public Int32[] DisabledIndexes
        {
            get
            {
                var indexes = new List<int>();

                // Disabled rows are reported by child position; for example, rows 0 and 2 disabled
                // give [0, 2].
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
                // A null array changes nothing, while an empty array enables every row; indexes
                // with no row have no effect.
                if (value != null)
                {
                    for (int i = 0; i < this.ChildCount; i++)
                    {
                        this.GetChildAt(i).Enabled = !value.Contains(i);
                    }
                }
            }
        }

        public void LoadAdw(AdwCode[] values)
        {
            adwList = values;
            // Descriptions become the row texts in the same order as the codes, keeping index i
            // tied to adwList[i].
            var items = adwList.Select(code => code.Description).ToArray();
            LoadList(items);
        }

        public string SelectedAdwCode
        {
            get
            {
                if (this.SelectedIndex > -1)
                {
                    // A selection made through LoadList alone has no matching code list, so this
                    // would throw.
                    return adwList[this.SelectedIndex].Code;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {

                    // A code that is not found gives -1, which SetSelectedIndex ignores, so the
                    // previous selection stays. A null or empty code changes nothing.
                    var index = adwList.ToList().FindIndex(c => c.Code == value);
                    this.SelectedIndex = index;
                }
            }
        }
        public string[] DisabledAdwCodes
        {
            get
            {
                // Converts through adwList so each disabled row index maps to the code at that
                // position.
                return this.DisabledIndexes.ConvertIndexesToAdwCodes(this.adwList);
            }
            set
            {
                if (value != null)
                {
                    // A null value leaves every row's enabled state as it is.
                    this.DisabledIndexes = value.ConvertAdwCodesToIndexes(this.adwList);
                }
            }
        }
        #endregion

        #region Callbacks
        void checkbox_Click(object sender, EventArgs e)
        {
            var child = sender as CheckedTextView;
            // The index is the row's child position, which matches the order the values were
            // loaded in.
            var index = this.IndexOfChild(child);
            SetSelectedIndex(index);
        }
        #endregion

        /// <summary>
        /// Indexes out of range, including -1, are ignored, so this never clears a selection back
        /// to none.
        /// </summary>
        void SetSelectedIndex(Int32 index)
        {
            // Re-selecting the current row returns early, so a tapped checked row stays checked
            // instead of toggling.
            if (index == this._SelectedIndex)
            {
                return;
            }

            if (index >= 0 && index < this.ChildCount)
            {
                // The cast yields null for a child that is not a CheckedTextView, and then the
                // selection is left unchanged.
                var child = this.GetChildAt(index) as CheckedTextView;
                if (child != null)
                {
                    // Only uncheck previous selection if we have a valid selection
                    if (this._SelectedIndex > -1)
                    {
                        (this.GetChildAt(this._SelectedIndex) as CheckedTextView).Checked = false;
                    }
                    child.Checked = true;
                    this._SelectedIndex = index;
                }
            }
        }
    }
}
