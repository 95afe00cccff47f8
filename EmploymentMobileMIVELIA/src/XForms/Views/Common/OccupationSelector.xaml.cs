/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from its paired XAML.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
    public partial class OccupationSelector : ContentView
    {
        public OccupationSelector()
        {
            // Builds the XAML-declared elements; they are unavailable until this runs.
            InitializeComponent();
        }
    }
}
