/*
 * Code-behind for a XAML-defined content view whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomCheckboxView : ContentView
    {
        public CustomCheckboxView()
        {
            // Builds the controls declared in the XAML; named elements are null before this call.
            InitializeComponent();
        }
    }
}
