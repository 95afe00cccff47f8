/*
 * Plain content page for job searching, whose constructor only loads its declared layout.
 */
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    // FindAJobPage
    public partial class FindAJobPage : ContentPage
    {
        // FindAJobPage
        public FindAJobPage()
        {
            InitializeComponent();
        }
    }
}
