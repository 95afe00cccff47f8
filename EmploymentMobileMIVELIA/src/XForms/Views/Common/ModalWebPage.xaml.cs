/*
 * Popup page showing web content; its view model comes from the binding context, and web view
 * navigation events are forwarded to that model.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalWebPage : PopupPage
    {
        /// <summary>
        /// Re-read on every access, so a binding context set after construction is picked up.
        /// </summary>
        public WebPageVM VM => BindingContext as WebPageVM;
        public ModalWebPage() => InitializeComponent();

        void webViewNavigating(object sender, WebNavigatingEventArgs args) => VM.WebViewNavigating(args);
        protected override bool OnBackButtonPressed() => base.OnBackButtonPressed();
    }
}
