/*
 * Plain content page showing job search results, whose constructor only loads its declared layout.
 * The XF0002 warning about x:Name use is suppressed for the whole class and restored after it.
 */
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;

#pragma warning disable XF0002 // Using x:Name grandfathered into legacy
namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    // FindAJobResultsPage
    public partial class FindAJobResultsPage : ContentPage
    {
        // FindAJobResultsPage
        public FindAJobResultsPage()
        {
            InitializeComponent();
        }
    }
}
#pragma warning restore XF0002 // Using x:Name grandfathered into legacy
