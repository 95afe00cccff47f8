/*
 * Code-behind for a reusable Xamarin.Forms content view whose controls are defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    public partial class PBASActivationTasksView : ContentView
    {
        public PBASActivationTasksView()
        {
            // Loads the XAML-defined controls, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
