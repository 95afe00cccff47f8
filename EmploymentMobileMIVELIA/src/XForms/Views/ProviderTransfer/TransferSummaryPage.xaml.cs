/*
 * Page code-behind that creates its own TransferSummaryVM as binding context and hands provider
 * search clicks to it.
 */
using System;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.ProviderTransfer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.ProviderTransfer
{
    public partial class TransferSummaryPage : BaseContentPage
    {
        /// <summary>
        /// Yields null if BindingContext is later replaced with a different type.
        /// </summary>
        public TransferSummaryVM VM => BindingContext as TransferSummaryVM;

        public TransferSummaryPage()
        {
            InitializeComponent();

            BindingContext = new TransferSummaryVM();
        }

        private async void ProviderSearch_Clicked(object sender, EventArgs e)
        {
            await VM.ProviderSearch();
        }
    }
}
