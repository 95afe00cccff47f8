/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Employment.Mobile.MIVELIA.XForms.Converters;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using FFImageLoading.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
    public partial class VacancyListContentView : ContentView
    {
        public VacancyListContentView ()
        {
            // Builds the XAML-declared elements; named elements stay null until this call returns.
            InitializeComponent ();
        }
    }
}
