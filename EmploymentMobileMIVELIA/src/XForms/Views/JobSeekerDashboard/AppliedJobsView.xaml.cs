/*
 * Code-behind for a Xamarin.Forms content view whose controls come from its paired XAML markup.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard;
using Xamarin.Forms;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard
{
    public partial class AppliedJobsView : ContentView
    {
        public AppliedJobsView()
        {
            // Builds the XAML-declared controls; they don't exist before this call.
            InitializeComponent();
        }
    }
}
