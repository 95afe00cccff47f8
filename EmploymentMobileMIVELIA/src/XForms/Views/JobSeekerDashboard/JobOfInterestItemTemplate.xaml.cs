/*
 * Code-behind for a Xamarin.Forms ContentView whose content is declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard
{
    public partial class JobOfInterestItemTemplate : ContentView
    {
        public JobOfInterestItemTemplate()
        {
            // Builds the XAML-declared content; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
