/*
 * Code-behind for a ContentView whose layout is defined in XAML.
 */
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard
{
    public partial class TipsAndAdviceView : ContentView
    {
        public TipsAndAdviceView()
        {
            // Builds the XAML-declared controls; must run before any are used.
            InitializeComponent();
        }
    }
}
