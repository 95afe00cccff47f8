/*
 * Shows one news item. The menu data is used as a key into the generic cache, and a cached news
 * item is placed on the detail page's view model together with the asset base URL.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Employment.Mobile.MIVELIA.XForms.VMs.Landing;
using Employment.Mobile.MIVELIA.XForms.Views.Landing;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Latest News", ScreenOrientation = ScreenOrientation.Portrait)]
    public class NewsDetailActivity : XFBaseActivity
    {
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            Page = new NewsDetail();
            base.OnCreate(savedInstanceState);
        }

        public override void LoadMenuData(string data)
        {
            // Null or empty data, or a key with no cached item, leaves the view model unchanged.
            if (!string.IsNullOrEmpty(data))
            {
                var newsItem = _cacheProvider.Get<NewsItem>(data, CacheClassification.Generic);
                if (newsItem != null)
                {
                    var _this = (Page as NewsDetail).BindingContext as NewsDetailVM;
                    _this.NewsItem = newsItem;
                    // The base URL is set only when a news item was found.
                    _this.BaseUrl = "file:///android_asset/";
                }
            }
        }
    }
}
