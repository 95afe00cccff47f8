/*
 * Plain content page for managing a job, whose constructor does nothing but load its declared
 * layout.
 */
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    // ManageAJobPage
    public partial class ManageAJobPage : ContentPage
    {
        // ManageAJobPage
        public ManageAJobPage()
        {
            InitializeComponent();
        }
    }
}
