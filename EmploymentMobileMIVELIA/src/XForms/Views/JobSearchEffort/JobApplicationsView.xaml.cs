/*
 * Xamarin.Forms content view whose layout is defined in XAML.
 */
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    public partial class JobApplicationsView : ContentView
    {
        public JobApplicationsView()
        {
            // Loads the XAML layout into this view.
            InitializeComponent();
        }
    }
}
