/*
 * Code-behind for a Xamarin.Forms page whose layout is defined entirely in its XAML, compiled at
 * build time.
 */
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.MyProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalAppointment : BaseContentPage
    {
        public PersonalAppointment()
        {
            // Builds the element tree from the XAML; named controls stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}
