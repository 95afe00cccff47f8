/*
 * Code-behind for a page that hosts a web view and hands its navigation events to the bound
 * WebPageVM.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Xamarin.Forms.Xaml;
using Employment.Mobile.Base.Portable.Helpers;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
    public partial class WebPage : BaseContentPage
    {
        public WebPageVM VM => BindingContext as WebPageVM;

        public WebPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the event args unchanged to the view model.
        /// </summary>
        void webviewNavigating(object sender, Xamarin.Forms.WebNavigatingEventArgs e)
        {
            VM.WebViewNavigating(e);
        }

     
    }
}
