/*
 * Page for sharing a job, deriving from BaseContentPage, whose constructor only loads its declared
 * layout.
 */
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    // ShareAJobPage
    public partial class ShareAJobPage : BaseContentPage
    {
        // ShareAJobPage
        public ShareAJobPage()
        {
            InitializeComponent();
        }
    }
}
