/*
 * Shows an inbox message page that creates its own view model and passes the web view's navigation
 * events on to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Employment.Mobile.MIVELIA.XForms;
using Employment.Mobile.MIVELIA.XForms.VMs;
using Employment.Mobile.MIVELIA.XForms.VMs.Inbox;
using Employment.Mobile.MIVELIA.XForms.Views.Common;

namespace Employment.Mobile.MIVELIA.XForms.Views.Inbox
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InboxMessagePage : BaseContentPage
    {
		/// <summary>
		/// Yields null if the binding context is later replaced by a different type.
		/// </summary>
		public InboxMessageVM VM => BindingContext as InboxMessageVM;

        public InboxMessagePage()
        {
            this.InitializeComponent();
            this.BindingContext = new InboxMessageVM();
		}

        void webviewNavigating(object sender, WebNavigatingEventArgs e)
        {
            // Forwards the event args unchanged, so the view model handles the navigation itself.
            this.VM.WebViewNavigating(e);
        }
	}
}
