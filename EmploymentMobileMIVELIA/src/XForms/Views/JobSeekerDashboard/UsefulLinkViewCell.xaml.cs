/*
 * Code-behind for a cell whose layout comes from XAML compiled at build time.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UsefulLinkViewCell : ViewCell
    {
        public UsefulLinkViewCell()
        {
            // Loads that compiled layout; without this call the cell has no view.
            InitializeComponent();
        }
    }
}
