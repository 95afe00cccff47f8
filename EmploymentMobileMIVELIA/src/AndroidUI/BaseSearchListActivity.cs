/*
 * Base screen for searching and picking from a list. It reads the starting text from the "Text"
 * intent extra and shows a search bar in the custom action bar. Typing, submitting and row taps go
 * to abstract handlers that subclasses implement. Subclasses push results back through ShowList
 * and ErrorMessage, then end the screen with NavigateBack, which returns the chosen text under the
 * same "Text" key. The ready flag keeps search callbacks from reaching subclasses until OnCreate
 * has found every view.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.Portable;
using System.Collections.Generic;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.AndroidUI.Utilities;
using Android.Widget;
using Android.Views;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    public abstract class BaseSearchListActivity : Employment.Mobile.Base.AndroidUI.BaseActivity, ISearchListView, SearchView.IOnQueryTextListener
    {
        /// <summary>
        /// False until OnCreate finishes; the query callbacks check it so subclass handlers never
        /// run before lblError and lvList are assigned.
        /// </summary>
        private bool ready;
        private SearchBar searchBar;
        private TextView lblError;
        private ListView lvList;

        public abstract void OnSearchTextChange();

        public abstract void OnSearchTextSubmit();

        public abstract void OnRowSelect(int position);

        /// <summary>
        /// Setter only, and usable only after OnCreate, since searchBar is null before then.
        /// </summary>
        public string SearchHint
        {
            set
            {
                searchBar.Hint = value;
            }
        }

        public bool SearchDoneVisible
        {
            set
            {
                searchBar.DoneVisible = value;
            }
        }

        protected override int ContentLayout
        {
            get
            {
                return Resource.Layout.activity_search_list;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // May be null when the caller passed no "Text" extra; whatever it holds becomes the
            // search bar's starting value.
            TextEnter = Intent.GetStringExtra("Text");
            searchBar = SearchBar.CreateSearchActionBar(this);
            searchBar.SetOnQueryTextListener(this);
            searchBar.InitialValue = TextEnter;

            // Contract for the activity to use the custom action bar
            UIExtension.SetUpCustomctionBar(this, searchBar.View);

            lblError = FindViewById<TextView>(Resource.Id.lblError);
            lblError.SetTextColor(ColorResources.GetColorResource("#FF0000"));

            lvList = FindViewById<ListView>(Resource.Id.lvList);
            lvList.ItemClick += lvList_ItemClick;

            ready = true;
        }

        /// <summary>
        /// Every menu item, not only the home button, is treated as a back press.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            OnBackPressed();
            return base.OnOptionsItemSelected(item);
        }

        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            UIExtension.HideSoftkeyboardWhileTouch(this, ev);
            return base.DispatchTouchEvent(ev);
        }

        /// <summary>
        /// Null or empty hides the label entirely; any other text shows it.
        /// </summary>
        public string ErrorMessage
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    lblError.Visibility = ViewStates.Gone;
                }
                else
                {
                    lblError.Visibility = ViewStates.Visible;
                    lblError.Text = value;
                }
            }
        }

        public string TextEnter { get; set; }

        /// <summary>
        /// Each call builds a new adapter, replacing the previous list rather than appending to it.
        /// </summary>
        public virtual void ShowList(List<string> items)
        {
            ListWithButtonAdapter adapter = new ListWithButtonAdapter(this, items, null);
            lvList.Adapter = adapter;
        }

        /// <summary>
        /// With result true the caller receives Result.Ok and selectedItem under the "Text" key;
        /// otherwise Result.Canceled with no data. Either way the activity finishes.
        /// </summary>
        public virtual void NavigateBack(bool result, string selectedItem = "")
        {
            if (result)
            {
                Intent returnIntent = new Intent();
                returnIntent.PutExtra("Text", selectedItem);
                SetResult(Result.Ok, returnIntent);
            }
            else
            {
                SetResult(Result.Canceled);
            }
            Finish();
        }

        /// <summary>
        /// TextEnter is updated even before ready, so subclasses see the latest text once their
        /// handlers start running; returning true marks the event as handled.
        /// </summary>
        public bool OnQueryTextChange(string newText)
        {
            TextEnter = newText;

            if (ready)
            {
                OnSearchTextChange();
            }
            return true;
        }

        public bool OnQueryTextSubmit(string query)
        {
            TextEnter = query;

            if (ready)
            {
                OnSearchTextSubmit();
            }
            return true;
        }

        private void lvList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            OnRowSelect(e.Position);
        }
    }
}
