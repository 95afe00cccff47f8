/*
 * Scroll listener that calls LoadMoreAsync once the last row comes into view, with a flag that
 * blocks a second call while one is still running.
 */
using System;
using System.Threading.Tasks;
using Android.Runtime;
using Android.Widget;
using Java.Lang;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.Base.AndroidUI
{
    public class LoadMoreListener : Java.Lang.Object, AbsListView.IOnScrollListener
    {
        private bool loading;
        public Func<Task> LoadMoreAsync { get; set; }

        public LoadMoreListener():base()
        {
        }
        
        public void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState)
        {
            // not used
        }

        public async void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
        {
            var lastItem = firstVisibleItem + visibleItemCount;
            // Example: first visible 10 and 5 visible rows give 15, so with 15 rows in total a
            // load starts; an empty list never triggers one.
            if (totalItemCount > 0 && lastItem >= totalItemCount && !loading)
            {
                if (LoadMoreAsync != null)
                {
                    // The flag is set before the await, so scroll events arriving during the load
                    // are skipped.
                    loading = true;
                    await LoadMoreAsync();
                    loading = false;
                }
            }
        }
    }
}
