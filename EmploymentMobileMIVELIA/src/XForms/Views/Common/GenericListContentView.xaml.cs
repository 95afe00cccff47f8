/*
 * Code-behind that builds this reusable content view from its XAML markup.
 */
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
    public partial class GenericListContentView : ContentView
    {
        public GenericListContentView()
        {
            // Must run before any XAML-named element is used.
            InitializeComponent();
        }
    }
}
