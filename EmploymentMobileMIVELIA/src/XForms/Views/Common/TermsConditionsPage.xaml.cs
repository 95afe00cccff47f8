/*
 * Builds a page from its paired XAML markup, which is compiled at build time, with no added logic.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsConditionsPage : BaseContentPage
    {
        public TermsConditionsPage()
        {
            // Creates the controls declared in the XAML; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
