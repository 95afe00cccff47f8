/*
 * Shows a PDF with an optional action button. ModelUpdated copies the PdfModel into bindable
 * properties and logs a view event. A touch on the button logs its own event and sends
 * "PdfPage.ButtonTapped". Button visibility can also be switched from elsewhere through a message,
 * which the VM hears only between OnAppearing and OnDisappearing.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services;
using Serilog;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Common
{
    public class PdfVM : BaseViewModel<PdfModel>
    {
        private string _pdfSource;
        private string _buttonText;
        private bool _showButton;

        /// <summary>
        /// Resolved from the service factory on every access rather than cached.
        /// </summary>
        private FileService _fileService => ServiceFactory.Resolve<FileService>();

        public ICommand ButtonTouchedCommand => new Command(ButtonOnTouch);

        public string PDFSource
        {
            get => _pdfSource;
            set
            {
                if (Device.RuntimePlatform == Device.Android && !value.StartsWith("file:"))
                {
                    value = "file:///android_asset/pdfjs/web/viewer.html?file=file:///" + WebUtility.UrlEncode(value);
                }

                SetProperty(ref _pdfSource, value);
            }
        }

        public string ButtonText
        {
            get => _buttonText;
            set => SetProperty(ref _buttonText, value);
        }

        public bool ShowButton
        {
            get => _showButton;
            set => SetProperty(ref _showButton, value);
        }

        public PdfVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                PDFSource = "test.pdf";
                ShowButton = Utilities.RandomBool();
                ButtonText = ShowButton ? "Approve" : string.Empty;
            }
        }

        public override async Task OnAppearing()
        {
            // The string "GenericStringSource" is the subscriber key, so OnDisappearing must pass
            // the same literal and type arguments to remove this handler. Pairing the two keeps a
            // page that appears repeatedly from stacking handlers.
            MessagingCenter.Subscribe<string, bool>("GenericStringSource", "Pdf.ToggleButtonVisibility", (sender, showButton) =>
            {
                ShowButton = showButton;
            });
        }

        public override async Task OnDisappearing()
        {
            MessagingCenter.Unsubscribe<string, bool>("GenericStringSource", "Pdf.ToggleButtonVisibility");
        }

        protected async override Task ModelUpdated()
        {
            if (Model != null)
            {
                Title = Model.Title;
                PDFSource = Model.PDFFile;
                ButtonText = Model.ButtonText;
                ShowButton = Model.ShowButton;

                // The file name comes from Model.PDFFile, not PDFSource, so the Android viewer
                // wrapping does not reach the event.
                string fileName = _fileService.GetFileNameWithoutExtension(Model.PDFFile);
                // When the button is hidden, the event records "No Button" instead of the button
                // text.
                _trackService.TrackEvent("Viewing_pdf", new Dictionary<string, string>
                {
                    { "File_Name", fileName },
                    { "Button_Text", ShowButton ? ButtonText : "No Button" }
                });
                Log.Verbose($"{nameof(PdfVM)}.{nameof(ModelUpdated)}: Displaying:" + fileName + @", from local path:" + PDFSource);
            }            
        }

        private void ButtonOnTouch(object obj)
        {
            // This reads Model.PDFFile, so the command expects a model to have been set.
            string fileName = _fileService.GetFileNameWithoutExtension(Model.PDFFile);
            _trackService.TrackEvent("Button_touched", new Dictionary<string, string>
            {
                { "File_Name", fileName },
                { "Button_Text", ButtonText }
            });

            // The message has no payload; the listener reads what it needs from the sending VM.
            MessagingCenter.Send(this, "PdfPage.ButtonTapped");
        }
    }
}
