/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfileView : ContentView {
        public MyProfileView() {
            // Creates the controls declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
