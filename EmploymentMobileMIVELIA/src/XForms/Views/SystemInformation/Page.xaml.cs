/*
 * Code-behind that builds the page's XAML controls and, on a button click, opens the offset date
 * picker by giving it focus on the main thread.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.SystemInformation;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.SystemInformation
{
    /// <summary>
    /// Code behind for System Information page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page : Common.BaseContentPage
    {
        public Page()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the native date picker
        /// </summary>
        void OpenDatePicker_Button_Clicked(object sender, EventArgs e)
        {
            // Focus changes are queued onto the main thread, where controls must be touched.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Dropping existing focus first means the Focus call below acts on an unfocused
                // picker, so repeated clicks can reopen it.
                if (offsetDatePicker.IsFocused)
                    offsetDatePicker.Unfocus();

                offsetDatePicker.Focus();
            });
        }
    }
}
