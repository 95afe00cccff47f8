/*
 * Popup page that passes its allocated size and background taps to a PictureViewerVM, which must
 * be set as the binding context before layout.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PictureViewerPage : PopupPage
    {
        /// <summary>
        /// Null when the binding context is of another type.
        /// </summary>
        public PictureViewerVM VM => BindingContext as PictureViewerVM;

        public PictureViewerPage()
        {
            InitializeComponent();
        }

        protected sealed override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            VM.OnPageSizeAllocated(width, height);
        }

        protected override bool OnBackgroundClicked()
        {
            VM.OnBackgroundClicked();
            // The view model is notified first; the base result then decides whether the popup
            // closes.
            return base.OnBackgroundClicked();
        }
    }
}
