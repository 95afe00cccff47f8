/*
 * Code-behind whose label tap handlers pass the tapped label's text, with spaces removed, to the
 * bound view model's phone and link methods.
 */
using System;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.MyProviderDetails;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.MyProviderDetails
{
    public partial class Page : BaseContentPage
    {
        public PageVM VM
        {
            // Returns null when BindingContext is not a PageVM.
            get { return BindingContext as PageVM; }
        }

        public Page()
        {
            InitializeComponent();
        }

        private void OnPhoneNumberTapped(object sender, EventArgs e)
        {
            // Strips spaces, so "02 1234 5678" becomes "0212345678".
            VM.OnPhoneNumberTapped((sender as Label)?.Text?.Replace(" ", string.Empty));
        }

        private void OnWebsiteTapped(object sender, EventArgs e)
        {
            VM.UrlLinkTapped((sender as Label)?.Text?.Replace(" ", string.Empty));
        }
    }
}
