/*
 * Code-behind for a XAML-defined view; construction just loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    public partial class SummaryInformationView : ContentView
    {
        public SummaryInformationView()
        {
            // Skipping this leaves the view empty.
            this.InitializeComponent();
        }
    }
}
