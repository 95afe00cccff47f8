using Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    /// <summary>
    /// Form to report volunteer work, with its evidence, for points; the effort page gives it a
    /// PBASVolunteerWorkVM.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PBASVolunteerWorkView : ContentView
    {
        public PBASVolunteerWorkVM VM => BindingContext as PBASVolunteerWorkVM;

        public PBASVolunteerWorkView()
        {
            InitializeComponent();
        }
    }
}
