/*
 * Popup page built from compiled XAML that exposes its binding context as the picker view model.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericPicker : PopupPage
    {
        /// <summary>
        /// Null when BindingContext is unset or of another type, because "as" returns null instead
        /// of throwing.
        /// </summary>
        public GenericPickerVM VM => BindingContext as GenericPickerVM;

        public GenericPicker()
        {
            InitializeComponent();
        }
    }
}
