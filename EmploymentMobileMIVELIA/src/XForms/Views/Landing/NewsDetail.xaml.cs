/*
 * Page code-behind that passes its web view's navigating events to the view model bound to the
 * page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Employment.Mobile.MIVELIA.XForms.VMs.Landing;
using Employment.Mobile.MIVELIA.XForms.Views.Common;

namespace Employment.Mobile.MIVELIA.XForms.Views.Landing
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewsDetail : BaseContentPage
	{
		/// <summary>
		/// Null unless the binding context is a NewsDetailVM.
		/// </summary>
		public NewsDetailVM VM => BindingContext as NewsDetailVM;

		public NewsDetail ()
		{
			InitializeComponent ();
		}


        void webviewNavigating(object sender, WebNavigatingEventArgs e)
        {
            // The event args are passed on unchanged.
            VM.WebViewNavigating(e);
        }
    }
}
