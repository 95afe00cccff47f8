/*
 * Page code-behind with compiled XAML that adds no behaviour beyond loading its markup.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.MyProfile;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.MyProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentDetail : BaseContentPage
    {
        public AppointmentDetail()
        {
            // Builds the controls declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
