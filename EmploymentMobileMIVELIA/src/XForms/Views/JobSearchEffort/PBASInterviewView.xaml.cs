using Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    /// <summary>
    /// Form to record a job interview for points; the effort page gives it a PBASInterviewVM.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PBASInterviewView : ContentView
    {
        public PBASInterviewVM VM => BindingContext as PBASInterviewVM;

        public PBASInterviewView()
        {
            InitializeComponent();
        }
    }
}
