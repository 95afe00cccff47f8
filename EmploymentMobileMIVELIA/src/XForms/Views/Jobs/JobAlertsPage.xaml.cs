/*
 * Plain content page listing job alerts, whose constructor does nothing but load its declared
 * layout.
 */
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    // JobAlertsPage
    public partial class JobAlertsPage : ContentPage
    {
        // JobAlertsPage
        public JobAlertsPage()
        {
            InitializeComponent();
        }
    }
}
