/*
 * Code-behind for a Xamarin.Forms page on the shared base page that only loads its XAML layout.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.Internships;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Internships
{
    public partial class InternshipSearch : Common.BaseContentPage
    {
        public InternshipSearch()
        {
            // Builds the XAML controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
