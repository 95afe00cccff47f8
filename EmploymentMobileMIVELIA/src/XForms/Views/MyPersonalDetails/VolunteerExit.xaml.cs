/*
 * Code-behind for a XAML page derived from BaseContentPage, with its markup compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.MyPersonalDetails;

namespace Employment.Mobile.MIVELIA.XForms.Views.MyPersonalDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VolunteerExit : BaseContentPage
    {
        public VolunteerExit ()
		{
			// Builds the page's XAML-declared controls; named elements are null until this runs.
			InitializeComponent ();
		}
    }
}
