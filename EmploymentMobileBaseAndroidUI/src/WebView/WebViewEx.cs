/*
 * A WebView that attaches a WebViewClientEx and a WebChromeClientEx in every constructor. This
 * includes the JNI-handle constructor used when an existing Java instance is wrapped, so a view
 * created from code, from layout XML or by wrapping gets the same clients.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Webkit;

namespace Employment.Mobile.Base.AndroidUI.WebView
{
    public class WebViewEx : Android.Webkit.WebView
    {
        public WebViewEx(Context context) : base(context)
        {
            Initialize();
        }

        protected WebViewEx(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public WebViewEx(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public WebViewEx(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            var webViewClient = new WebViewClientEx();

            this.SetWebViewClient(webViewClient);

            var webChromeClient = new WebChromeClientEx();

            this.SetWebChromeClient(webChromeClient);
        }
    }
}
