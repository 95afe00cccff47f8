/*
 * Xamarin.Forms content view whose layout and children come from its paired XAML markup.
 */
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard
{
    public partial class FrequentButtonsView : ContentView
    {
        public FrequentButtonsView()
        {
            InitializeComponent();
        }
    }
}
