/*
 * Code-behind for a list cell whose layout lives in the paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard
{
    public partial class FrequentButtonViewCell : Xamarin.Forms.ViewCell
    {
        public FrequentButtonViewCell()
        {
            // Loads the XAML-declared content; without this call the cell has no views.
            this.InitializeComponent();
        }
    }
}
