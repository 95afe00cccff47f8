/*
 * Backs a page that shows a details model's HTML content inside a web view and can open the
 * model's location on a map screen. When the model changes, ModelUpdated copies its title and
 * location flag and rebuilds the web view source from its HTML, with known URL replacements
 * applied and a device viewport injected. The page hands web view navigation to WebViewNavigating,
 * which keeps local file loads in the view, routes view-scheme links to in-app screens and opens
 * other links outside the app. The map command passes the location to a map screen as JSON.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.SystemPortable;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Common
{
    public class DetailsAndMapVM : BaseViewModel<Portable.Models.Forms.DetailsAndMap>
    {
        private bool _hasCoordinates;
        public bool HasCoordinates
        {
            get { return _hasCoordinates; }
            set { SetProperty(ref _hasCoordinates, value); }
        }

        /// <summary>
        /// Always replaced with a new instance rather than edited, so SetProperty raises a change
        /// and bound views receive the new source.
        /// </summary>
        private HtmlWebViewSource _htmlWebViewSource;
        public HtmlWebViewSource HtmlWebViewSource
        {
            get { return _htmlWebViewSource; }
            set { SetProperty(ref _htmlWebViewSource, value); }
        }

        public DetailsAndMapVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                HasCoordinates = Utilities.RandomBool();

                HtmlWebViewSource = new HtmlWebViewSource()
                {
                    Html = HtmlHelper.InjectDeviceViewPort(Utilities.GenerateHtml()),
                    BaseUrl = BaseUrl
                };
            }
        }

        /// <summary>
        /// BaseUrl is read here when the source is built, so it must be set before the model
        /// arrives; changing it later has no effect until the next model update.
        /// </summary>
        protected override async Task ModelUpdated()
        {
            if (Model != null)
            {
                Title = Model.Title;
                HasCoordinates = Model.HasLocation;

                HtmlWebViewSource = new HtmlWebViewSource()
                {
                    Html = HtmlHelper.InjectDeviceViewPort(HtmlHelper.PerformKnownUrlReplacements(Model.HtmlContent)),
                    BaseUrl = BaseUrl
                };
            }
        }

        public void WebViewNavigating(WebNavigatingEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Url))
            {
                var uri = new Uri(e.Url);

                if (uri.Scheme.Equals("view", StringComparison.OrdinalIgnoreCase))
                {
                    e.Cancel = true;

                    Serilog.Log.Verbose("DetailsAndMap.WebViewNavigating: Opening view:" + e.Url);
                    // The query minus its leading '?' becomes the link data, so a query of ?id=5
                    // gives id=5, and a URL with no query gives null.
                    var item = new LinkItem
                    {
                        Name = MenuService.GetLinkName(uri.AbsoluteUri),
                        Data = string.IsNullOrEmpty(uri.Query) ? null : uri.Query.Substring(1)
                    };

                    _navigateToScreen.StartView(item);
                }

                else if (!e.Url.StartsWith("file:///", StringComparison.OrdinalIgnoreCase))
                {
                    e.Cancel = true;
                    Utilities.OpenUrlOnDevice(e.Url, "DetailsAndMapVM", $"For_Page:{Title}");
                }
            }
        }

        public ICommand OpenLocationOnMap_Touch => new Command(OpenMap);

        private void OpenMap()
        {
            if (HasCoordinates)
            {
                _trackService.TrackEvent(nameof(DetailsAndMap) + "_navigating_externally", new Dictionary<string, string>
                {
                    { "purpose", "For_Page:" + Title },
                    { "screen", nameof(DetailsAndMapVM) }
                });

                var location = new Portable.Models.Forms.Location(Model.Location.Address, Model.Location.Description, Convert.ToDouble(Model.Location.Latitude), Convert.ToDouble(Model.Location.Longitude));

                _navigateToScreen.StartView(new LinkItem("DetailsAndMap Location", "XamarinMapPage") { Data = JsonConvert.SerializeObject(new MapPage { SelectedLocation = location }) });
            }
        }

        public string BaseUrl { get; set; }
    }
}
