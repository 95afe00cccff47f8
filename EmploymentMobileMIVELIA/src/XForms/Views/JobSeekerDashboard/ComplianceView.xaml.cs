/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComplianceView : ContentView
    {
        public ComplianceView()
        {
            // Builds the view's elements from its XAML before anything uses them.
            InitializeComponent();
        }
    }
}
