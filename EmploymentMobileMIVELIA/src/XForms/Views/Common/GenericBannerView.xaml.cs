/*
 * Code-behind for a compiled XAML view; the constructor loads its markup.
 */
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericBannerView
    {
        public GenericBannerView()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}
