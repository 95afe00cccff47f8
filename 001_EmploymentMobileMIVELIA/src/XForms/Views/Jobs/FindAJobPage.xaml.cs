using Employment.Mobile.MIVELIA.Shared;
using Employment.Mobile.MIVELIA.Shared.Services.JobSearch;
using Xamarin.Forms;
using EM_Location = Employment.Mobile.MIVELIA.XForms.Models.Location;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    // FindAJobPage
    public partial class FindAJobPage : ContentPage
    {
        // FindAJobPage
        public FindAJobPage()
        {
            // Loads the XAML markup; named controls are unset until this call returns.
            InitializeComponent();
        }
    }
}
