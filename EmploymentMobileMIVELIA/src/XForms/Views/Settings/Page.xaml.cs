/*
 * Code-behind for a XAML page built on the shared base page, with its markup compiled at build
 * time.
 */
namespace Employment.Mobile.MIVELIA.XForms.Views.Settings
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page : Common.BaseContentPage
    {
        public Page()
        {
            // Builds the controls declared in the page's XAML; without this call the page shows
            // nothing.
            this.InitializeComponent();
        }
    }
}
