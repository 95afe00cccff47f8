/*
 * Page that passes each web view navigation event to the DetailsAndMapVM set as its binding
 * context.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
    public partial class DetailsAndMapPage : BaseContentPage
    {
        public DetailsAndMapVM VM
        {
            // The `as` cast yields null when no DetailsAndMapVM is bound.
            get { return (BindingContext as DetailsAndMapVM); }
        }
        public DetailsAndMapPage()
        {
            InitializeComponent();
        }
        void webviewNavigating(object sender, WebNavigatingEventArgs e)
        {
            // A DetailsAndMapVM must be bound before navigation starts.
            this.VM.WebViewNavigating(e);
        }
    }
}
