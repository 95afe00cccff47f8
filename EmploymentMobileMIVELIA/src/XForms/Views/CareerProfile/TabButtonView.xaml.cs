/*
 * Code-behind for a Xamarin.Forms ContentView whose layout is declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
    public partial class TabButtonView : ContentView
    {
        public TabButtonView()
        {
            // Loads the XAML-defined content; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
