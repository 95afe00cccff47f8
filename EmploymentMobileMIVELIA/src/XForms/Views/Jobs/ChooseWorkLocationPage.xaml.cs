/*
 * Page for choosing a work location, deriving from BaseContentPage and loading its declared layout
 * on construction.
 */
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    // ChooseWorkLocationPage
    public partial class ChooseWorkLocationPage : BaseContentPage
    {
        // ChooseWorkLocationPage
        public ChooseWorkLocationPage()
        {
            InitializeComponent();
        }
    }
}
