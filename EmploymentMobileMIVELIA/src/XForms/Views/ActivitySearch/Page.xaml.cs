/*
 * Code-behind for a XAML-compiled page deriving from the shared base page; it only loads its
 * markup.
 */
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.ActivitySearch
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page : Common.BaseContentPage
    {
        public Page()
        {
            // Builds the controls declared in the paired XAML, so it must run first.
            InitializeComponent();
        }
    }
}
