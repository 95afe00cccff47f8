/*
 * Code-behind for a page whose confirm button asks its bound view model to transfer to a provider,
 * keeping that button disabled while the call runs.
 */
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.ProviderTransfer
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferConfirmationPage : BaseContentPage
    {
        public VMs.ProviderTransfer.TransferConfirmationVM VM =>
            this.BindingContext as VMs.ProviderTransfer.TransferConfirmationVM;

		public TransferConfirmationPage()
        {
            InitializeComponent();
        }

        private async void ConfirmTransfer_Clicked(object sender, EventArgs e)
        {
            Button transferButton = (sender as Button);
            // Turned off until the awaited transfer finishes, so repeated taps cannot start
            // overlapping transfers.
            transferButton.IsEnabled = false;
            await VM.TransferToProvider();
            transferButton.IsEnabled = true;
        }
    }
}
