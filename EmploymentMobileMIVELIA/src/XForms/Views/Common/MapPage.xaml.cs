/*
 * Code-behind for a map page that hands its XAML-created map control to the page's view model when
 * constructed.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPage : BaseContentPage
    {
        /// <summary>
        /// Yields null when BindingContext is unset or is not a MapPageVM.
        /// </summary>
        public MapPageVM VM => BindingContext as MapPageVM;

        public MapPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the map field; this throws if
            // BindingContext is not a MapPageVM by this point.
            VM.Map = map;
        }
    }
}
