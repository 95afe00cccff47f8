/*
 * Code-behind for a reusable Xamarin.Forms view whose layout is declared in XAML.
 */
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    public partial class EvidenceDisplayView : ContentView
    {
        public EvidenceDisplayView()
        {
            // Builds the children declared in the XAML.
            InitializeComponent();
        }
    }
}
