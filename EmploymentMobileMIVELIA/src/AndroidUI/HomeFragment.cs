/*
 * Home screen grid that also shows a rotating news strip. The pager stays hidden until news titles
 * load from the news service; then an adapter is attached and the strip is shown. Tapping a title
 * fetches that page's content and opens it as HTML in a web view. OnStart and OnStop start and
 * halt the adapter's automatic paging.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Support.V4.View;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Extensions;
using Employment.Mobile.Base.Portable.Interface;
using Employment.Mobile.Base.Portable.IoC;
using Android.Views;
using System.Linq;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    public class HomeFragment : LinkGridFragment
    {
        List<CmsPage> newsList;
        ViewPager newsPager;
        NewsPagerAdapter newsPagerAdapter;
        INewsService _newsService => ServiceFactory.Resolve<INewsService>();

        public HomeFragment() : base(MenuType.None, Resource.Layout.HomeFragment)
        {

        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var v = base.OnCreateView(inflater, container, savedInstanceState);
            newsPager = v.FindViewById<ViewPager>(Resource.Id.newsPager);
            newsPager.Visibility = ViewStates.Gone;

            return v;
        }

        /// <summary>
        /// Runs as async void, so the fragment can be started before the news arrives; in that case
        /// newsPagerAdapter is still null at OnStart and auto-paging waits for the next OnStart.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            newsList = await _newsService.GetNewsCmsPages("jobseekerapp");
            // A null or empty result leaves the pager hidden.
            if (newsList != null && newsList.Any())
            {
                var newsItems = newsList.Select(n => n.Title).ToList();

                newsPagerAdapter = new NewsPagerAdapter(Activity, newsPager, newsItems, navigateToNewsPage);

                newsPager.Adapter = newsPagerAdapter;
                newsPager.Visibility = ViewStates.Visible;
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            newsPagerAdapter?.Show();
        }

        public override void OnStop()
        {
            base.OnStop();
            newsPagerAdapter?.Stop();
        }

        /// <summary>
        /// The position indexes newsList directly, which lines up because the titles handed to the
        /// adapter were built from it in the same order.
        /// </summary>
        async void navigateToNewsPage(int position)
        {
            var pageId = newsList[position].PageId;
            var newsPage = await _newsService.GetNewsPageById(pageId);
            ServiceFactory.Resolve<ITrackService>().TrackEvent("Navigate To News Page", null);

            var intent = new Intent(Activity, typeof(WebViewActivity));
            intent.PutExtra("LinkTitle", "Latest News");
            intent.PutExtra("HtmlData", newsPage.GenerateHtmlContent());
            StartActivity(intent);
        }
    }
}
