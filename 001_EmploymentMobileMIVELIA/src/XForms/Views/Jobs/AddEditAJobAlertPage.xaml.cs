using Employment.Mobile.MIVELIA.Shared;
using Employment.Mobile.MIVELIA.Shared.Model.Jobs;
using Employment.Mobile.MIVELIA.Shared.Services.JobAlert;
using Employment.Mobile.MIVELIA.Shared.Services.JobSearch;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;
using EM_Location = Employment.Mobile.MIVELIA.XForms.Models.Location;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    // AddEditAJobAlertPage
    public partial class AddEditAJobAlertPage : BaseContentPage
    {
        // AddEditAJobAlertPage
        public AddEditAJobAlertPage()
        {
            // Loads the page's XAML markup; named controls and resources exist only after this
            // call returns.
            InitializeComponent();
        }
    }
}
