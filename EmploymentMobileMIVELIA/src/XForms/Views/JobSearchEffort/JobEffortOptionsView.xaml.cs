/*
 * Code-behind for a reusable content view whose XAML is compiled at build time and loaded on
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobEffortOptionsView : ContentView
    {
        public JobEffortOptionsView()
        {
            // Builds the controls declared in the paired XAML; named elements are null before this
            // call.
            InitializeComponent();
        }
    }
}
