/*
 * Renderer for the PDF web view control. On a new element it enables script, DOM storage and every
 * file-access setting, and it installs a plain chrome client. Like the OAuth renderer, it stops
 * parent views from intercepting touches.
 */
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.Webkit;
using Xamarin.Forms;
using Android.Views;

[assembly: ExportRenderer(typeof(Employment.Mobile.MIVELIA.XForms.Controls.PdfWebView), typeof(Employment.Mobile.MIVELIA.AndroidUI.Renderers.PDFViewRenderer))]

namespace Employment.Mobile.MIVELIA.AndroidUI.Renderers
{
    public class PDFViewRenderer : WebViewRenderer
    {
        public PDFViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                Control.Settings.JavaScriptEnabled = true;
                Control.Settings.DomStorageEnabled = true;
                // File access, including file URLs reaching other files and other origins, is
                // switched on.
                Control.Settings.AllowFileAccess = true;
                Control.Settings.AllowFileAccessFromFileURLs = true;
                Control.Settings.AllowUniversalAccessFromFileURLs = true;
                // Only a default WebChromeClient is set, and no custom web view client is
                // installed.
                Control.SetWebChromeClient(new WebChromeClient());
            }
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            Parent.RequestDisallowInterceptTouchEvent(true);
            return base.DispatchTouchEvent(e);
        }
    }
}
