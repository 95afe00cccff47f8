/*
 * Code-behind for a compiled XAML page that adds nothing beyond loading its markup.
 */
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PdfPage : BaseContentPage
    {
        public PdfPage()
        {
            // Builds the controls declared in the XAML; without it the page stays empty.
            InitializeComponent();
        }
    }
}
