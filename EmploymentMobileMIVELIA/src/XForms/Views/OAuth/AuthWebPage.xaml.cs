/*
 * A XAML-compiled content page that passes each web view navigation event to the view model set as
 * its binding context.
 */
using Employment.Mobile.MIVELIA.XForms.Controls;
using Employment.Mobile.MIVELIA.XForms.VMs.OAuth;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.OAuth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthWebPage: BaseContentPage
    {
        /// <summary>
        /// The cast yields null when the binding context is unset or is not an AuthWebPageVM.
        /// </summary>
        public AuthWebPageVM VM => BindingContext as AuthWebPageVM;
        public AuthWebPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the event args unchanged to the view model, which does all the navigation
        /// handling.
        /// </summary>
        private void webviewNavigating(object sender, WebNavigatingEventArgs e)
        {
            VM.WebViewNavigating(e);
        }
    }
}
