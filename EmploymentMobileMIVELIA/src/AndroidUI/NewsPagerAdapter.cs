/*
 * Pager adapter for a list of news titles that also advances itself on a timer. Each page is a
 * text view tagged with its position, and a tap reports that position to the callback given at
 * construction. Show starts a 4000 ms timer whose ticks move the pager one page forward on the UI
 * thread, wrapping to the first page. Stop cancels it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    public class NewsPagerAdapter : PagerAdapter
    {
        private Activity activity;

        private ViewPager pager;
        List<string> news;
        int numOfPages;
        private System.Action<int> itemClicked;
        System.Timers.Timer timer;

        public NewsPagerAdapter(Activity activity,ViewPager pager, List<string> list, System.Action<int> itemClicked)
        {
            this.activity = activity;
            this.pager = pager;
            // The page count is fixed here; later changes to the list do not change Count.
            this.numOfPages = list.Count;
            this.news = list;
            this.itemClicked = itemClicked;
        }

        public override int Count
        {
            get
            {
                return numOfPages;
            }
        }

        /// <summary>
        /// Returning PositionNone tells the pager every existing page is stale, so pages are
        /// rebuilt whenever the data set is reported changed.
        /// </summary>
        public override int GetItemPosition(Object @object)
        {
            return PositionNone;
        }

        public override bool IsViewFromObject(View view, Object obj)
        {
            return view == obj;
        }

        public override Object InstantiateItem(ViewGroup container, int position)
        {
            View view = activity.LayoutInflater.Inflate(Resource.Layout.news_list_item, container, false);
            TextView text = (TextView)view.FindViewById(Resource.Id.newsItem);
            text.Text = news[position];
            // The position is stored on the view so the shared click handler can read it back.
            text.Tag = position;

            text.Click += newsItem_Click;
            container.AddView(view);
            return view;
        }

        private void newsItem_Click(object sender, EventArgs e)
        {
            var newsItem = (TextView)sender;
            var position = (int)newsItem.Tag;
            itemClicked?.Invoke(position);
        }

        public override void DestroyItem(ViewGroup container, int position, Object view)
        {
            container.RemoveView(view as View);
        }

        public void Show()
        {
            timer = new System.Timers.Timer(4000);
            timer.Elapsed += timer_Elapsed;
            timer.Enabled = true;
        }

        public void Stop()
        {
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
        }

        /// <summary>
        /// Timer ticks arrive off the UI thread, so the pager is moved inside RunOnUiThread. With
        /// three pages, item 2 gives 3, equal to the count, and wraps to 0.
        /// </summary>
        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            activity.RunOnUiThread(() =>
            {
                int current = pager.CurrentItem + 1;
                if (current == numOfPages)
                    current = 0;
                pager.SetCurrentItem(current, true);
            });
        }
    }
}
