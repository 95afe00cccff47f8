/*
 * Page for adding or editing a job alert, deriving from BaseContentPage and loading its declared
 * layout in the constructor.
 */
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    // AddEditAJobAlertPage
    public partial class AddEditAJobAlertPage : BaseContentPage
    {
        // AddEditAJobAlertPage
        public AddEditAJobAlertPage()
        {
            InitializeComponent();
        }
    }
}
