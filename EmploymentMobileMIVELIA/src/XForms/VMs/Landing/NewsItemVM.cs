/*
 * Backs one news entry in a landing-page list. The NewsItem constructor attaches the item, Init
 * fills Title and the image from the news service, and OpenCurrentNewsItem passes the item to the
 * detail screen through the cache. The parameterless constructor fills sample data only in the
 * designer and leaves NewsItem null.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Interface;
using Employment.Mobile.Base.Portable.Models;
using Newtonsoft.Json;
using Serilog;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Landing
{
    public class NewsItemVM : BaseViewModel
    {
        #region Properties
        public NewsItem NewsItem { get; set; }
        private INewsService _newsService => IoC.ServiceFactory.Resolve<INewsService>();

        private object _imageSource;
        public ICommand OpenCurrentNewsItem => new Command(OpenNewsItem_Touch);

        public object ImageSource
        {
            get => _imageSource;
            set => SetProperty(ref _imageSource, value);
        }

        #endregion

        #region Constructor
        public NewsItemVM()
        {
            //only used for Xamarin designer
            if (Xamarin.Forms.DesignMode.IsDesignModeEnabled)
            {
                Title = Utilities.RandomWords(1, 5);
                ImageSource = Utilities.RandomResourceImage();
            }
        }
        public NewsItemVM(NewsItem newsItem)
        {
            NewsItem = newsItem;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// NewsItem is dereferenced without a check, so Init must only run on instances built with
        /// the NewsItem constructor.
        /// </summary>
        public override async Task Init()
        {
            Title = NewsItem.Blurb;
            ImageSource = await _newsService.GetNewsImageObject(NewsItem);
        }

        #endregion

        #region Touch events
        private void OpenNewsItem_Touch()
        {
            // A null item makes the command do nothing: there is no tracking event and no
            // navigation.
            if (NewsItem != null)
            {
                Log.Verbose($"NewsItemVM.OpenNewsItem: Opening current news item {NewsItem.Blurb}");
                _trackService.TrackEvent("Open news article", new System.Collections.Generic.Dictionary<string,string>
                {
                    {"category", "Landing"},
                    { "blurb", NewsItem.Blurb }
                });
                // The LinkItem carries only this fixed cache key in Data, not the item itself. The
                // entry lasts ThirtySeconds, and opening another article overwrites it.
                _cacheProvider.Set("NewsArticle.Details", NewsItem, _cacheProvider.ThirtySeconds, CacheClassification.Generic);
                _navigateToScreen.StartView(new LinkItem
                {
                    Title = "News Details",
                    Name = "NewsDetail",
                    Data = "NewsArticle.Details"
                });
            }
        } 
        #endregion
    }
}
