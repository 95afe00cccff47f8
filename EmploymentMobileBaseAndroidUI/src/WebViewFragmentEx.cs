using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Webkit;
using Java.Interop;
using Android.Text.Style;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Employment.Mobile.Base.AndroidUI.WebView;

namespace Employment.Mobile.Base.AndroidUI
{
    /// <summary>
    /// Fragment whose whole view is a WebViewEx showing HTML set through HtmlContent. HTML set
    /// before the view exists is kept and loaded in OnResume. Every resume reloads the stored
    /// content.
    /// </summary>
    public class WebViewFragmentEx : Fragment
    {
        private string htmlContent;
        private WebViewEx webViewer;

        /// <summary>
        /// Setter only. It loads the HTML at once if the view exists, and otherwise stores it for
        /// OnResume.
        /// </summary>
        public string HtmlContent
        {
            set
            {
                htmlContent = value;
                if (webViewer != null)
                {
                    webViewer.LoadHtmlContent(value);
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            webViewer = new WebViewEx(this.Activity);
            return webViewer;
        }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();

            // Loads the stored HTML again on every resume, so content set before OnCreateView
            // appears here.
            if (!string.IsNullOrEmpty(htmlContent))
            {
                webViewer.LoadHtmlContent(htmlContent);
            }
        }
    }
}
