/*
 * Code-behind for a Xamarin.Forms view whose XAML is compiled at build time; it only builds that
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class JobSearchReportingOptionsView
    {
        #region Constructors

        public JobSearchReportingOptionsView ()
        {
            // Creates the XAML-declared controls, so it must run before any code touches them.
            InitializeComponent ();
        }

        #endregion
    }
}
