/*
 * Code-behind for a job details page that hands its web view's navigation events to the bound view
 * model.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.Jobs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobDetailsPage : Common.BaseContentPage
    {
        /// <summary>
        /// Null when BindingContext is unset or of another type.
        /// </summary>
        public JobDetailsVM VM => BindingContext as JobDetailsVM;

        public JobDetailsPage()
        {
            InitializeComponent();
        }

        void webviewNavigating(object sender, WebNavigatingEventArgs e)
        {
            // The args go through unchanged, so the view model may set Cancel.
            VM.WebViewNavigating(e);
        }
    }
}
