using Android.App;
using Android.Views;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.AndroidUI.WebView;

namespace Employment.Mobile.Base.AndroidUI
{
    /// <summary>
    /// Portrait activity that fills its content with a WebViewEx and shows either a URL or HTML.
    /// The title comes from the "LinkTitle" extra. "LinkData" is opened as a URL or loaded as a
    /// file through WebViewController, and "HtmlData" supplies the HTML when there is no file name.
    /// Home acts as Back.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class WebViewActivity : BaseActivity
    {
        public string FileName { get; set; }
        public string HtmlContent { get; set; }

        WebViewController controller;

        /// <summary>
        /// Async void, so OnCreate returns before the file content has loaded.
        /// </summary>
        protected override async void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.ActionBar.SetDisplayHomeAsUpEnabled(true);

            Title = this.Intent.GetStringExtra("LinkTitle");

            FileName = this.Intent.GetStringExtra("LinkData");

            HtmlContent = this.Intent.GetStringExtra("HtmlData");

            WebViewEx webViewer = new WebViewEx(this);
            // Full width, with the height wrapped to the content.
            Android.Widget.RelativeLayout.LayoutParams layoutParams = new Android.Widget.RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            this.AddContentView(webViewer, layoutParams);

            controller = new WebViewController();

            // Support only local file and embedded HTML content
            if (!string.IsNullOrEmpty(FileName) && FileName.IndexOf(":", System.StringComparison.Ordinal) > 0)
            {
                // do nothing. assume URL valid
                webViewer.LoadUrl(FileName);
            }
            else
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    // File content replaces any "HtmlData" extra when a file name is given.
                    HtmlContent = await controller.LoadHtmlContent(FileName);
                }

                if (!string.IsNullOrEmpty(HtmlContent))
                {
                    webViewer.LoadHtmlContent(HtmlContent);
                }
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.OnBackPressed();
            }

            // Returns true for every item, so other menu items are reported as handled.
            return true;
        }
    }
}
