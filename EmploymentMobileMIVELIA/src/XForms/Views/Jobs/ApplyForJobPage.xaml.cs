/*
 * Page code-behind that builds its compiled XAML and hands each web view navigation event to the
 * view model in its binding context.
 */
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.Jobs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyForJobPage : BaseContentPage {

        /// <summary>
        /// Cast on every read, so it follows whatever binding context is current.
        /// </summary>
        public ApplyForJobVM VM { get => BindingContext as ApplyForJobVM; }

        public ApplyForJobPage() {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the full event args, so the view model can read the target or set Cancel.
        /// </summary>
        private void webviewNavigating(object sender, WebNavigatingEventArgs e) {
            VM.WebViewNavigating(e);
        }
    }
}
