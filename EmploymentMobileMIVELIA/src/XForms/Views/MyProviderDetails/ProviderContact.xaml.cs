/*
 * Code-behind for a XAML page derived from BaseContentPage, with its markup compiled at build
 * time.
 */
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.MyProviderDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProviderContact : BaseContentPage
    {
        public ProviderContact()
        {
            // Builds the controls declared in the XAML, so it must run before any code uses them.
            InitializeComponent();
        }
    }
}
