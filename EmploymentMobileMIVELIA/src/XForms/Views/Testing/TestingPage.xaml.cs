/*
 * Code-behind for a XAML page, compiled at build time, whose only behaviour is loading its markup
 * on construction.
 */
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#pragma warning disable RECS0092 // Convert field to readonly
#pragma warning disable RECS0003 // Convert field to readonly

namespace Employment.Mobile.MIVELIA.XForms.Views.Testing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestingPage : BaseContentPage
    {
        public TestingPage()
        {
            // Builds the page's XAML content and named elements, so it must run before any code
            // uses them.
            InitializeComponent();
        }
    }
}
