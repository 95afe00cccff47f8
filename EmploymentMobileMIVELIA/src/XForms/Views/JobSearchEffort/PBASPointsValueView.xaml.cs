/*
 * Code-behind for a content view whose layout is compiled from XAML when the app is built.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PBASPointsValueView : ContentView
    {
        public PBASPointsValueView ()
        {
            // Builds the child elements from the markup; without this call the view stays empty.
            InitializeComponent ();
        }
    }
}
