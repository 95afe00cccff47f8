/*
 * Shows local file content in a web view and sends any other link out to the device, so only local
 * pages load inside the app.
 */
using System;

namespace Employment.Mobile.MIVELIA.XForms.Views.LightTouchDeclaration
{
    public partial class Page : Employment.Mobile.MIVELIA.XForms.Views.Common.BaseContentPage
    {
        public Page()
        {
            InitializeComponent();
        }

        private void webviewNavigating(object sender, Xamarin.Forms.WebNavigatingEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Url) && !e.Url.StartsWith("file:///", StringComparison.OrdinalIgnoreCase))
            {
                // Cancelling keeps the web view from also loading the external page.
                e.Cancel = true;
                Employment.Mobile.Base.Portable.Helpers.Utilities.OpenUrlOnDevice(e.Url, "LightTouchDeclaration", "External_Link", null);
            }
        }
    }
}
