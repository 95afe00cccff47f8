/*
 * ListView that loads further pages when scrolled to the end, shows a loading footer while a page
 * is fetched and appends the results to its adapter. SetOnScrollLoadingMoreListener must run
 * before the adapter is assigned, because it creates the footer and the scroll listener that the
 * Adapter setter installs. The LoadMoreListener calls LoadMore on reaching the last row. LoadMore
 * awaits the supplied function and feeds each returned item to the wrapped ILoadMoreAdapter until
 * a page reports no more.
 */
using Android.Content;

using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Views;
using System;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable;
using Serilog;
using System.Linq;

namespace Employment.Mobile.Base.AndroidUI
{
    public class LoadMoreListView : ListView
    {
        private View footerView;
        // The function to call to load more.  
        private LoadMoreListener loadMoreListener;
        private Func<Task<ListResult<object>>> getMoreAsync;

        public LoadMoreListView(Context context) : base(context) { }

        public LoadMoreListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected LoadMoreListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }


        public LoadMoreListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        public override IListAdapter Adapter
        {
            get { return base.Adapter; }
            set
            {
                // Only ILoadMoreAdapter implementations are accepted, because LoadMore appends
                // through that interface.
                if (value is ILoadMoreAdapter == false)
                {
                    throw new ArgumentException("Adapter must be implemented with interface ILoadMoreAdapter");
                }
                // required to make this works
                AddFooterView(footerView, null, false);
                // With a footer present at this point, ListView wraps the adapter in a
                // HeaderViewListAdapter, and LoadMore's cast relies on that; the footer is removed
                // right after, while the wrapper stays.
                base.Adapter = value;
                // The scroll listener is installed again on every adapter assignment, even after
                // LoadMore has removed it.
                SetOnScrollListener(loadMoreListener);
                RemoveFooterView(footerView);
            }
        }

        /// <summary>
        /// Stores the page fetch, inflates the loading footer and creates a LoadMoreListener bound
        /// to LoadMore. Calling it again replaces all three, but an adapter already assigned keeps
        /// the listener installed earlier.
        /// </summary>
        public void SetOnScrollLoadingMoreListener(Func<Task<ListResult<object>>> getMoreAsync)
        {
            this.getMoreAsync = getMoreAsync;
            var inflater = Context.GetSystemService(Context.LayoutInflaterService) as Android.Views.LayoutInflater;
            footerView = inflater.Inflate(Resource.Layout.shared_footer_loading, null, false);

            loadMoreListener = new LoadMoreListener
            {
                LoadMoreAsync = LoadMore
            };
        }

        async Task LoadMore()
        {
            try
            {
                // The footer is shown only while the list is attached to a parent.
                if (footerView != null && this.Parent != null)
                {
                    AddFooterView(footerView, null, false);
                }

                var more = await getMoreAsync();

                bool hasMore = false;
                // A null or empty page counts as the last one, whatever its HasMore says.
                if (more != null && more.Items != null && more.Items.Count() > 0)
                {
                    // Adapter returns the HeaderViewListAdapter made when the adapter was set, so
                    // the items go to the caller's ILoadMoreAdapter inside it.
                    var adapter = ((Adapter as HeaderViewListAdapter).WrappedAdapter as ILoadMoreAdapter);
                    foreach (var obj in more.Items)
                    {
                        adapter.Append(obj);
                    }
                    adapter.NotifyDataSetChanged();
                    hasMore = more.HasMore;
                }

                // Removing the scroll listener stops further load attempts until an adapter is
                // assigned again.
                if (!hasMore)
                {
                    SetOnScrollListener(null);
                }

                if (footerView != null && this.Parent != null)
                {
                    RemoveFooterView(footerView);
                }
            }
            catch (Exception loadMoreError)
            {
                Serilog.Log.Error(loadMoreError, $"LoadMoreListView.LoadMore failed: 'this' is " + ($"{this}" == null ? "empty" : "not empty"));
                // The footer is removed, but the scroll listener stays, so a later scroll to the
                // end tries again.
                if (footerView != null)
                {
                    RemoveFooterView(footerView);
                }
            }
        }
    }

}
