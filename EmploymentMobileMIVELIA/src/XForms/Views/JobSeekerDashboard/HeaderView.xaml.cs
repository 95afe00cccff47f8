/*
 * A header content view, compiled from XAML at build time, whose constructor only loads its
 * layout.
 */
using Xamarin.Forms.Xaml;
namespace Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderView : Xamarin.Forms.ContentView
    {
        public HeaderView()
        {
            // Builds the elements declared in the XAML markup.
            InitializeComponent();
            
            
        }
    }
}
