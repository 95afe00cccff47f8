/*
 * Code-behind for a XAML page whose markup is compiled at build time and loaded on construction.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StateSelectorPage : BaseContentPage
    {
        public StateSelectorPage()
        {
            // Builds the controls declared in the XAML, so it must run before anything uses them.
            InitializeComponent();
        }
    }
}
